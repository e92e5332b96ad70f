using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 角色权限
    /// </summary>
    [TableName("RoleValue")]
    [Serializable]
    [PrimaryKey("Id")]
    public class RoleValue
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public int role_id { get; set; }

        /// <summary>
        /// 导航名称
        /// </summary>
        public string nav_name { get; set; }

        /// <summary>
        /// 权限类型
        /// </summary>
        public string action_type { get; set; }
    }
}

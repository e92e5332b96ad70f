using System;
using System.Collections.Generic;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 管理角色
    /// </summary>
    [TableName("ManagerRole")]
    [Serializable]
    [PrimaryKey("Id")]
    public class ManagerRole
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string role_name { get; set; }

        /// <summary>
        /// 角色权限
        /// </summary>
        [Ignore]
        public List<RoleValue> RoleValues { get; set; }
    }
}

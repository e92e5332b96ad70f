using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 用户在各公众号/应用下的 openid
    /// </summary>
    [TableName("UserOpenIds")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserOpenIds
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 应用 AppId
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// openid
        /// </summary>
        public string OpenId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

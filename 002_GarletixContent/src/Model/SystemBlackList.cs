using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 系统黑名单
    /// </summary>
    [TableName("SystemBlackList")]
    [Serializable]
    [PrimaryKey("Id")]
    public class SystemBlackList
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 加入时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext
{
    /// <summary>
    /// 司机锁定记录
    /// </summary>
    [TableName("UserBlockRecord")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserBlockRecord
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 被锁定用户
        /// </summary>
        public Guid userid { get; set; }

        /// <summary>
        /// 锁定原因
        /// </summary>
        public string reason { get; set; }

        /// <summary>
        /// 锁定时长（小时）
        /// </summary>
        public int interval { get; set; }

        /// <summary>
        /// 锁定时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 解锁时间
        /// </summary>
        public DateTime finishedTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remarks { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string managerUser { get; set; }
    }
}

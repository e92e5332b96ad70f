using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 兑换记录表
    /// </summary>
    [Serializable]
    [TableName("ActivityExchangeRecordLog")]
    [PrimaryKey("Id")]
    public class ActivityExchangeRecordLog
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 兑换活动编号
        /// </summary>
        public Guid activityExchangeSettingId { get; set; }


        /// <summary>
        /// 兑换人
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 兑换时间
        /// </summary>
        public DateTime exchageTime { get; set; }

        /// <summary>
        /// 是否已经兑换
        /// </summary>
        public bool isExchange { get; set; }
    }
}

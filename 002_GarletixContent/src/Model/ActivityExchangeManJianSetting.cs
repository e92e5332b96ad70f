using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 满减
    /// </summary>
    [Serializable]
    [TableName("ActivityExchangeManJianSetting")]
    [PrimaryKey("Id")]
    public class ActivityExchangeManJianSetting
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 减免金额数值 10
        /// </summary>
        public decimal discountAmount { get; set; }

        /// <summary>
        /// 满足费用总额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime updateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }


        /// <summary>
        /// 礼包编号
        /// </summary>
        public Guid activityExchangeSettingId { get; set; }

        /// <summary>
        /// 使用间隔
        /// </summary>
        public int intervalDays { get; set; }
    }
}

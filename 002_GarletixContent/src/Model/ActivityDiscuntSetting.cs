using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 活动礼包减免费用表
    /// </summary>
    [Serializable]
    [TableName("ActivityDiscuntSetting")]
    [PrimaryKey("Id")]
    public class ActivityDiscuntSetting
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 折扣（0.1~10.0；坐5免5为 0.5）
        /// </summary>
        public decimal discount { get; set; }

        /// <summary>
        /// 订单车型
        /// </summary>
        public Guid cartype { get; set; }

        /// <summary>
        /// 开始时间 暂时不用
        /// </summary>
        public DateTime? startTime { get; set; }

        /// <summary>
        /// 结束时间 暂时不用
        /// </summary>
        public DateTime? endTime { get; set; }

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
        public Guid ActivityGiftPackageSettingId { get; set; }

        /// <summary>
        /// 最大抵扣金额
        /// </summary>
        public decimal maxDiscountAmount { get; set; }
    }
}

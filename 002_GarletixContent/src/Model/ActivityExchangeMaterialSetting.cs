using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 可兑换物品列表
    /// </summary>
    [Serializable]
    [TableName("ActivityExchangeMaterialSetting")]
    [PrimaryKey("Id")]
    public class ActivityExchangeMaterialSetting
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 物品名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 物品编号
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// 预留
        /// </summary>
        public int maxCount { get; set; }

        /// <summary>
        /// 兑换间隔
        /// </summary>
        public int intervalDays { get; set; }


        /// <summary>
        /// 兑换活动编号
        /// </summary>
        public Guid activityExchangeSettingId { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext
{
    /// <summary>
    /// 城市车型计价规则
    /// </summary>
    [TableName("AreaPriceRule")]
    [Serializable]
    [PrimaryKey("Id")]
    public class AreaPriceRule
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 车型编号
        /// </summary>
        public int carTypeId { get; set; }

        /// <summary>
        /// 城市ID
        /// </summary>
        public long cityId { get; set; }

        /// <summary>
        /// 标记
        /// </summary>
        public int flag { get; set; }

        /// <summary>
        /// 起步里程（公里）
        /// </summary>
        public decimal startMileage { get; set; }

        /// <summary>
        /// 起步价
        /// </summary>
        public decimal startMileagePrice { get; set; }

        /// <summary>
        /// 超里程单价（元/公里）
        /// </summary>
        public decimal overStartMileagePrice { get; set; }

        /// <summary>
        /// 免费装卸时间（分钟）
        /// </summary>
        public int loadUnloadFreeTime { get; set; }

        /// <summary>
        /// 装卸超时费
        /// </summary>
        public decimal loadUnloadTimeOutPrice { get; set; }

        /// <summary>
        /// 人工费
        /// </summary>
        public decimal manpowerPrice { get; set; }

        /// <summary>
        /// 人工超时费
        /// </summary>
        public decimal manpowerTimeOutPrice { get; set; }

        /// <summary>
        /// 夜间服务开始时间
        /// </summary>
        public string outWorkStartTime { get; set; }

        /// <summary>
        /// 夜间服务结束时间
        /// </summary>
        public string outWorkEndTime { get; set; }

        /// <summary>
        /// 夜间服务费
        /// </summary>
        public decimal outWorkPrice { get; set; }

        /// <summary>
        /// 夜间服务费（按分钟）
        /// </summary>
        public decimal outWorkPriceByMin { get; set; }

        /// <summary>
        /// 平台抽成（会员）
        /// </summary>
        public decimal SysCommissionPrice1 { get; set; }

        /// <summary>
        /// 平台抽成（非会员）
        /// </summary>
        public decimal SysCommissionPrice2 { get; set; }

        /// <summary>
        /// 平台抽成（优质）
        /// </summary>
        public decimal SysCommissionPrice3 { get; set; }

        /// <summary>
        /// 货运平台抽成（会员）
        /// </summary>
        public decimal SysCommissionFre1 { get; set; }

        /// <summary>
        /// 货运平台抽成（非会员）
        /// </summary>
        public decimal SysCommissionFre2 { get; set; }

        /// <summary>
        /// 货运平台抽成（优质）
        /// </summary>
        public decimal SysCommissionFre3 { get; set; }

        /// <summary>
        /// 是否允许议价
        /// </summary>
        public int OrderBargain { get; set; }

        /// <summary>
        /// 人工费计入订单
        /// </summary>
        public int ManpowerPriceAsOrder { get; set; }
    }
}

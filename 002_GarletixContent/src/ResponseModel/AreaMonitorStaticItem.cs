namespace Garletix.Content.ResponseModel
{
    /// <summary>
    /// PassTime is a preformatted string. The three ratio fields are decimals that divide by a
    /// total, so a zero total leaves the ratio undefined wherever they are filled. UsedOrderCount
    /// and UsedOrderAmount count only orders past half their hours.
    /// </summary>
    public class AreaMonitorStaticItem
    {
        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string UserMobile { get; set; }

        /// <summary>
        /// 城市名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 入驻时间
        /// </summary>
        public string PassTime { get; set; }

        /// <summary>
        /// 派单总量
        /// </summary>
        public int OrderCount { get; set; }

        /// <summary>
        /// 派单总价
        /// </summary>
        public decimal OrderAmount { get; set; }

        /// <summary>
        /// 外码订单数量
        /// </summary>
        public int QrOrderCount { get; set; }

        /// <summary>
        /// 外码订单金额
        /// </summary>
        public decimal QrOrderAmount { get; set; }

        /// <summary>
        /// 外码完单数量
        /// </summary>
        public int QrCompleteOrderCount { get; set; }

        /// <summary>
        /// 外码完单金额
        /// </summary>
        public decimal QrCompleteOrderAmount { get; set; }

        /// <summary>
        /// 订单使用量(工时超百分之50)
        /// </summary>
        public int UsedOrderCount { get; set; }

        /// <summary>
        /// 订单使用量总价
        /// </summary>
        public decimal UsedOrderAmount { get; set; }

        /// <summary>
        /// 任务派发比例(总派送/总接单)
        /// </summary>
        public decimal DistributeOrderRate { get; set; }

        /// <summary>
        /// 承接总量(总派/总工时超百分之50)
        /// </summary>
        public decimal DistributeOrderAmount { get; set; }

        /// <summary>
        /// 完单比例(工时超百分五十/承接总单)
        /// </summary>
        public decimal DistributeOrderCompleteRate { get; set; }

        /// <summary>
        /// 完单总价
        /// </summary>
        public decimal DistributeOrderCompleteAmount { get; set; }

        /// <summary>
        /// 工匠总量
        /// </summary>
        public int MemberCount { get; set; }
    }
}

namespace Garletix.Content.ResponseModel
{
    public class AreaMonitorAreaItem
    {
        /// <summary>
        /// Counts are ints and money totals are decimals, but the completion rate is a string.
        /// </summary>
        public string UserId { get; set; }


        public string UserName { get; set; }


        public string UserMobile { get; set; }

        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 配送范围
        /// </summary>
        public decimal DistributionRange { get; set; }

        /// <summary>
        /// 区域订单总量
        /// </summary>
        public int AreaOrderCount { get; set; }

        /// <summary>
        /// 派单总量
        /// </summary>
        public int DistributeOrderCount { get; set; }


        /// <summary>
        /// The rate below arrives already formatted as text, so it will not sort or sum
        /// numerically.
        /// </summary>
        public int AreaOrderCompleteCount { get; set; }

        /// <summary>
        /// 完单比例
        /// </summary>
        public string AreaOrderCompleteRate { get; set; }
        /// <summary>
        /// 工匠总量
        /// </summary>
        public int MemberCount { get; set; }

        /// <summary>
        /// 总佣金
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 总账户余额
        /// </summary>
        public decimal TotalBalance { get; set; }

        /// <summary>
        /// 已发金额
        /// </summary>
        public decimal DividendAmount { get; set; }

        /// <summary>
        /// 禁止提现
        /// </summary>
        public bool DisableWithdraw { get; set; }
    }
}

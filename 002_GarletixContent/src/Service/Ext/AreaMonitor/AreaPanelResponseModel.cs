namespace Garletix.Content.Service.Ext.AreaMonitor
{
    /// <summary>
    /// Figures for the area panel. The three rates are strings, so whoever fills them decides the
    /// formatting. DisableWithdraw defaults to false.
    /// </summary>
    public class AreaPanelResponseModel
    {
        /// <summary>
        /// 区域
        /// </summary>
        public string Area { get; set; }
        /// <summary>
        /// 账户余额
        /// </summary>
        public decimal Balance { get; set; }
        /// <summary>
        /// 当月完成订单总金额
        /// </summary>
        public decimal CurrentMonthCompleteOrderAmount { get; set; }
        /// <summary>
        /// 近30天好评率
        /// </summary>
        public string Last30GoodCommentRate { get; set; }
        /// <summary>
        /// 近30天投诉率
        /// </summary>
        public string Last30ComplaintRate { get; set; }
        /// <summary>
        /// 近30天完成率
        /// </summary>
        public string Last30CompleteRate { get; set; }
        /// <summary>
        /// 不可提现
        /// </summary>
        public bool DisableWithdraw { get; set; }
        /// <summary>
        /// 可提现金额
        /// </summary>
        public decimal CanWithdranAmount { get; set; }
    }
}

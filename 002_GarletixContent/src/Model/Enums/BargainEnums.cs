namespace Garletix.Content.Model.Enums
{
    /// <summary>
    /// 交易类型(BargainLog.bargainType) 0保证金缴纳 1保证金提取
    /// </summary>
    public enum BargainType
    {
        bond_in = 0,
        bond_out = 1
    }

    /// <summary>
    /// 交易记录状态(BargainLog.status)
    /// </summary>
    public enum BargainLogStatus
    {
        success = 0,
        fail = 1
    }

    /// <summary>
    /// 支付方式 1微信 2支付宝 3余额 4对公
    /// </summary>
    public enum PayType
    {
        CASH = 3
    }
}

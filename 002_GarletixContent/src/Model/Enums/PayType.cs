namespace Garletix.Content.Model.Enums
{
    /// <summary>
    /// 支付方式
    /// </summary>
    public enum PayType
    {
        /// <summary>
        /// 现金
        /// </summary>
        CASH = 0,
    }
}

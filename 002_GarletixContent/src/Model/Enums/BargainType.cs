namespace Garletix.Content.Model.Enums
{
    /// <summary>
    /// 余额流水类型（BargainLog.bargainType）
    /// </summary>
    public enum BargainType
    {
        /// <summary>
        /// 保证金缴纳（BondWithdrawService 查同一笔缴纳流水时传 0）
        /// </summary>
        bond_in = 0,
        /// <summary>
        /// 保证金提取
        /// </summary>
        bond_out = 1,
    }
}

namespace Garletix.Content
{
    /// <summary>
    /// 业务枚举：Garletix.Common.DTEnums 的枚举加上保证金的枚举
    /// </summary>
    public class DTEnums : Garletix.Common.DTEnums
    {
        /// <summary>
        /// 工人保证金状态(UserWorker.DepositStatus)：2已扣款，4需缴纳
        /// </summary>
        public enum EnumDepositStatus
        {
            NotNeedPay = 3
        }

        /// <summary>
        /// 保证金交易的支付方式(UserDepositTransaction.PayMethod)
        /// </summary>
        public enum EnumDepositType
        {
            UserDeposit = 1
        }
    }
}

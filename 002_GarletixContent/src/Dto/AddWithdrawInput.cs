using System;
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Withdrawal request. No field carries validation attributes.
    /// </summary>
    public class AddWithdrawInput
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 银行卡Id
        /// </summary>
        public Guid BankId { get; set; }

        /// <summary>
        /// 提现金额
        /// </summary>
        public decimal Amount { get; set; }
                /// <summary>
        /// 提现密码
        /// </summary>
        public string Password { get; set; }
        ////type :0：正常银行卡 1-微信 2-支付宝
        public int Banktype { get; set; }

    }
}

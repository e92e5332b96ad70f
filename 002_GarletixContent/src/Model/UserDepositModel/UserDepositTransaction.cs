using System;
using Garletix.Repository;

namespace Garletix.Content.Model.UserDepositModel
{
    /// <summary>
    /// 押金交易流水
    /// </summary>
    [TableName("UserDepositTransaction")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserDepositTransaction
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        public int UserType { get; set; }

        /// <summary>
        /// 交易号
        /// </summary>
        public string TransactionNo { get; set; }

        /// <summary>
        /// 交易类型
        /// </summary>
        public int TransactionType { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 交易前余额
        /// </summary>
        public decimal BeforeBalance { get; set; }

        /// <summary>
        /// 交易后余额
        /// </summary>
        public decimal AfterBalance { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int PayMethod { get; set; }

        /// <summary>
        /// 支付状态
        /// </summary>
        public int PayStatus { get; set; }

        /// <summary>
        /// 支付单号
        /// </summary>
        public string PayNo { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

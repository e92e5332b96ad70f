using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Per-user balance row keyed by Id; userId links it to the owning account, and Balance is
    /// tracked next to separate online and offline totals.
    /// </summary>
    [TableName("Account")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Account
    {
        /// <summary>
        /// 账户交易记录ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 代驾师ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 账户总余额
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// 在线账户总额
        /// </summary>
        public decimal OnLine { get; set; }

        /// <summary>
        /// 离线账户总额
        /// </summary>
        public decimal OffLine { get; set; }
    }
}

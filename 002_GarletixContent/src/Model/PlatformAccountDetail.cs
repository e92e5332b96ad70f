/*
 * Serializable record for the PlatformAccountDetail table holding one row of driver money totals:
 * income and bond money balances, each with withdrawn and pending-withdrawal totals. The date is
 * split into yearDate, monthDate and dayDate ints beside a full insertTime, so a day can be
 * matched on three integer fields.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("PlatformAccountDetail")]
    [PrimaryKey("Id")]
    public class PlatformAccountDetail
    {
        public Guid id { get; set; }
        /// <summary>
        /// 司机可用余额
        /// </summary>
        public decimal totalDriverIncome { get; set; }
        /// <summary>
        /// 司机已提现已提现金额
        /// </summary>
        public decimal totalDriverIncomeWathdraw { get; set; }
        /// <summary>
        /// 司机已确认的待提现的资金
        /// </summary>
        public decimal totalDriverIncomeDisWathdraw { get; set; }
        /// <summary>
        /// 司机保险金余额
        /// </summary>
        public decimal totalDriverBondMoney { get; set; }
        /// <summary>
        /// 司机已提现的保险金额
        /// </summary>
        public decimal totalDriverBondMoneyWathdraw { get; set; }
        /// <summary>
        /// 司机已确认的待提现的保险金额
        /// </summary>
        public decimal totalDriverBondMoneyDisWathdraw { get; set; }
        /// <summary>
        /// Set independently of insertTime; nothing in this class keeps the two in step.
        /// </summary>
        public int yearDate { get; set; }
        public int monthDate { get; set; }
        public int dayDate { get; set; }
        public DateTime insertTime { get; set; }
        public string remorks { get; set; }
    }
}

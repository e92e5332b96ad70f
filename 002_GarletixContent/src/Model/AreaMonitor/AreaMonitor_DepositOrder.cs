/*
 * Deposit order row for a user: order number, pay type, a paid flag, an external transaction
 * number, the amount and its times.
 */
using System;

namespace Garletix.Content.Model.AreaMonitor
{
    public class AreaMonitor_DepositOrder
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string OrderNo { get; set; }
        public int PayType { get; set; }
        public bool IsPay { get; set; }
        public string OutTransNo { get; set; }
        public decimal PayAmount { get; set; }
        /// <summary>
        /// The only nullable time here, so it can stay empty while CreateDate and CreateTime
        /// cannot.
        /// </summary>
        public DateTime? PayTime { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

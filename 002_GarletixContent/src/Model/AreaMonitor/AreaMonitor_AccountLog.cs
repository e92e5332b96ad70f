/*
 * Account log row for a user, with a decimal Amount, integer Type and Status codes and a creation
 * time.
 */
using System;

namespace Garletix.Content.Model.AreaMonitor
{
    public class AreaMonitor_AccountLog
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public decimal Amount { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

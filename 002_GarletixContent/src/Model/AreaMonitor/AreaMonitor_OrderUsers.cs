/*
 * Links an order number to one UserIds string and a decimal DistributeAmount, with separate
 * CreateDate and CreateTime fields.
 */
using System;

namespace Garletix.Content.Model.AreaMonitor
{
    public class AreaMonitor_OrderUsers
    {
        public int Id { get; set; }
        public string OrderNo { get; set; }
        public string UserIds { get; set; }
        public decimal DistributeAmount { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

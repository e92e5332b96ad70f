/*
 * Row linking an order number to an AreaUserId, with an integer Status and a creation time.
 */
using System;

namespace Garletix.Content.Model.AreaMonitor
{
    public class AreaMonitor_Orders
    {
        public int Id { get; set; }
        public string OrderNo { get; set; }
        public string AreaUserId { get; set; }
        public int Status { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

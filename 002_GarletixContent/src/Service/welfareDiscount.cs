/*
 * Plain data holder for a row number, two Guid ids, an amount and a count.
 */
using System;

namespace Garletix.Content.Service
{
    public class welfareDiscount
    {
        public int rowNum { get; set; }
        public Guid id { get; set; }
        public decimal amount { get; set; }
        public Guid discountId { get; set; }
        public int thisDisCount { get; set; }
    }
}

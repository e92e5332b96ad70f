/*
 * Serializable record for the OrderEstimate table holding one estimate per order number. It stores
 * total distance and amount, freight, manual price, a price details string, a people count and a
 * creation time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("OrderEstimate")]
    [PrimaryKey("Id")]
    public class OrderEstimate
    {
        public Guid id { get; set; }
        public string orderNo { get; set; }
        public decimal totalDistance { get; set; }
        public decimal totalAmount { get; set; }
        public DateTime createTime { get; set; }
        public string remarks { get; set; }
        public string remarks2 { get; set; }
        public decimal freight { get; set; }
        public decimal manualPrice { get; set; }
        public string priceDetails { get; set; }
        public int CanServicesPeopleCount { get; set; }
    }
}

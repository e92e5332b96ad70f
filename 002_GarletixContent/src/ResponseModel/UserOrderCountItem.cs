/*
 * Per-user aggregation row with total and completed order counts and their amounts.
 */
namespace Garletix.Content.ResponseModel
{
    public class UserOrderCountItem
    {
        public string UserId { get; set; }
        public int Count { get; set; }
        public decimal Amount { get; set; }
        public int CompletedCount { get; set; }
        public decimal CompletedAmount { get; set; }
    }
}

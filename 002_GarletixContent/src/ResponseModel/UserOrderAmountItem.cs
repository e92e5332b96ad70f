/*
 * Aggregation row pairing a UserId with a decimal Amount.
 */
namespace Garletix.Content.ResponseModel
{
    public class UserOrderAmountItem
    {
        public string UserId { get; set; }

        public decimal Amount { get; set; }
    }
}

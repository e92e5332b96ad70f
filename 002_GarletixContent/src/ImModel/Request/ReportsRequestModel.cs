/*
 * Report request linking an order number to an integer reason id, text and an Imgs string.
 */
namespace Garletix.Content.ImModel.Request
{
    public class ReportsRequestModel
    {
        public string OrderNo { get; set; }

        public int ReasonId { get; set; }
        public string Content { get; set; }
        public string Imgs { get; set; }
    }
}

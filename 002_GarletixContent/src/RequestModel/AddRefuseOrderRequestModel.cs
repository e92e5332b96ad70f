/*
 * Request body naming an order and its refusal reason, by both id and text.
 */
namespace Garletix.Content.RequestModel
{
    public class AddRefuseOrderRequestModel
    {
        public string OrderNo { get; set; }
        public int RefuseId { get; set; }
        public string RefuseContent { get; set; }
    }
}

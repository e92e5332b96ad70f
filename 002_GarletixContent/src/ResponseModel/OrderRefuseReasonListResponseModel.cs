/*
 * One list entry giving a refusal reason's Id and its Content text.
 */
namespace Garletix.Content.ResponseModel
{
    public class OrderRefuseReasonListResponseModel
    {
        public int Id { get; set; }

        public string Content { get; set; }
    }
}

/*
 * Console view row for one payment transaction: order and transaction numbers, status, amount, a
 * refund flag, and refund and insert times formatted as strings.
 */
namespace Garletix.Content.ResponseModel
{
    public class Console_TransLog
    {
        public string id { get; set; }
        public string orderNo { get; set; }
        public string transactionNo { get; set; }
        public int status { get; set; }
        public decimal payAmount { get; set; }
        public bool isRefund { get; set; }
        public string refundTime { get; set; }
        public string insertTime { get; set; }
    }
}

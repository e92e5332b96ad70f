/*
 * Response row for one deposit transaction: number, amount, int type, title, remark and creation
 * time formatted as a string.
 */
using System;

namespace Garletix.Content.ResponseModel
{
    public class UserDepositTransactionLogResponseModel
    {
        public string No { get; set; }
        public decimal Amount { get; set; }
        public int Type { get; set; }
        public string Title { get; set; }
        public string Remark { get; set; }
        public string CreateTime { get; set; }
    }
}

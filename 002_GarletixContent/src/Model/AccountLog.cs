/*
 * Holds one account ledger entry per row, tagged for the repository layer with table name
 * AccountLog and key Id. It has only auto-properties, so every value is whatever the caller or the
 * repository sets, with no checks.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("AccountLog")]
    [PrimaryKeyAttribute("Id")]
    public class AccountLog
    {

        public Guid id { get; set; }

        public string orderNo { get; set; }

        public Guid userId { get; set; }

        public Int32 type { get; set; }

        public Int32 giveby { get; set; }

        public decimal amount { get; set; }

        public DateTime createTime { get; set; }

        public string fromUser { get; set; }

        public string remark { get; set; }

        public decimal brokerage { get; set; }

        public Guid parentId { get; set; }

        public string fromName { get; set; }

        public string parentName { get; set; }

        public decimal onAmount { get; set; }

        public decimal offAmount { get; set; }

        /// <summary>
        /// totalBalance, onAmount and offAmount sit beside amount and brokerage, but nothing here
        /// keeps them consistent with one another.
        /// </summary>
        public decimal totalBalance { get; set; }

        public string outTransNo { get; set; }

        public Int32 userType { get; set; }


    }
}

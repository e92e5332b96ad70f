/*
 * Each row pairs one invoiceId Guid with one orderNo string, so an invoice that spans several
 * orders needs several rows.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("InvoiceOrder")]
    [PrimaryKeyAttribute("Id")]
    public class InvoiceOrder
    {
        public Guid id { get; set; }


        public Guid invoiceId { get; set; }

        public string orderNo { get; set; }


    }
}

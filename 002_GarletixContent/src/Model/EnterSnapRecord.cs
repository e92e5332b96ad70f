/*
 * Serializable row for the EnterSnapRecord table that ties an order number to the receiver's
 * contact details, user type, status, VIP flag, city and coordinates.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 入场抢单记录表
    /// </summary>
    [Serializable]
    [TableName("EnterSnapRecord")]
    [PrimaryKey("Id")]
    public class EnterSnapRecord
    {
        public Guid Id { get; set; }

        public int UserType { get; set; }

        public string ReceiveName { get; set; }

        public string OrderNo { get; set; }


        public string ReceiveTel { get; set; }

        public int BaseInfoStatus { get; set; }

        public bool IsVipUser { get; set; }


        public string Remark { get; set; }

        public string City { get; set; }

        /// <summary>
        /// slng and slat are decimal, so stored digits stay exact, and no range is enforced.
        /// </summary>
        public decimal slng { get; set; }
        public decimal slat { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

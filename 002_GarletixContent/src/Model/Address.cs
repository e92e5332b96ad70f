/*
 * Stores a user's saved address: the owning userId, a contact name and mobile, the address and
 * detailAddress text, and a point as decimal lng and lat, with no range checks.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("Address")]
    [PrimaryKeyAttribute("Id")]
    public class Address
    {

        public Guid id { get; set; }

        public Guid userId { get; set; }

        public string userMobile { get; set; }

        public string userName { get; set; }

        public string address { get; set; }

        public decimal lng { get; set; }

        public decimal lat { get; set; }

        public DateTime createtime { get; set; }

        public string detailAddress { get; set; }


    }
}

/*
 * Complaint filed on an order by a user of a given type, with text, images packed into one string,
 * and a reply plus an IsReply flag.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [PrimaryKey("Id")]
    public class Im_Reports
    {
        /// <summary>
        /// 投诉订单
        /// </summary>
        public int Id { get; set; }
        public string OrderNo { get; set; }
        public int ReasonId { get; set; }
        public string UserId { get; set; }
        public int UserType { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Several images share this one string; this class fixes no separator for them.
        /// </summary>
        public string Imgs { get; set; }
        public DateTime CreateTime { get; set; }
        public string Reply { get; set; }
        public bool IsReply { get; set; }
    }
}

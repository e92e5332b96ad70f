/*
 * Stores a review tied to an order by orderNo and naming a shipperId and a driverId, with text,
 * pics and labels as strings, a decimal star value and handling fields.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("Comment")]
    [PrimaryKeyAttribute("Id")]
    public class Comment
    {

        public Guid id { get; set; }

        public string orderNo { get; set; }

        public Guid shipperId { get; set; }

        public Guid driverId { get; set; }

        public DateTime createTime { get; set; }

        public string content { get; set; }

        public string pics { get; set; }

        public string labels { get; set; }

        public decimal star { get; set; }

        public bool enabled { get; set; }

        public string operateUser { get; set; }

        /// <summary>
        /// dealTime is nullable, so a row can hold null here, while createTime, being a plain
        /// DateTime, defaults to DateTime.MinValue when never set.
        /// </summary>
        public Nullable<DateTime> dealTime { get; set; }

        public string reason { get; set; }

        public decimal evaluateSouce { get; set; }

        public Boolean CanReceiveGoodsCommentRedPacket { get; set; }
    }
}

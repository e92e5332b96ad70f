using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// One urgent-fee entry for an order, keyed by order number rather than a Guid foreign key.
    /// </summary>
    [Serializable, TableName("OrderWorkerPrice"), PrimaryKey("Id")]
    public class OrderWorkerPrice
    {
        /// <summary>
        /// Differs in casing from the other models, which use a lowercase id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 记录ID
        /// </summary>
        public Guid ShipperId { get; set; }

        /// <summary>
        /// 加急费用
        /// </summary>
        public decimal WorkAmount { get; set; }

        /// <summary>
        /// 加急主推时间
        /// </summary>
        public DateTime PriceTime { get; set; }

        /// <summary>
        /// 备用字段
        /// </summary>
        public string Flag { get; set; }
    }
}

/*
 * Serializable row for the OrderBargainPrice table that links an order number and a driver id to
 * that driver's offered amount and the initial price, along with status, service type and times.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单小件谈价记录表
    /// </summary>
    [Serializable]
    [TableName("OrderBargainPrice")]
    [PrimaryKey("Id")]
    public class OrderBargainPrice
    {
        public Guid Id { get; set; }
        /// <summary>
        ///订单编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 出价司机id
        /// </summary>
        public Guid DriverId { get; set; }

        /// <summary>
        ///司机出价金额
        /// </summary>
        public decimal WorkAmount { get; set; }

        /// <summary>
        ///初始金额
        /// </summary>
        public decimal InitPrice { get; set; }

        /// <summary>
        /// PriceTime is a non-nullable DateTime separate from CreateTime, so if either is never set
        /// it reads as DateTime.MinValue.
        /// </summary>
        public DateTime PriceTime { get; set; }

        /// <summary>
        /// Flag is free text and ServiceType and Status are plain ints, none of them constrained
        /// here.
        /// </summary>
        public string Flag { get; set; }
        public int ServiceType { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

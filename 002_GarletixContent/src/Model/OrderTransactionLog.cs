using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Payment record for an order; transactionNo and orderNo join it to the order, and refund data
    /// sits on the same row.
    /// </summary>
    [TableName("OrderTransactionLog")]
    [Serializable]
    [PrimaryKey("Id")]
    public class OrderTransactionLog
    {
        /// <summary>
        /// Primary key of the transaction record.
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 订单号
        /// OrderInfo OrderNo
        /// </summary>
        public string transactionNo { get; set; }

        /// <summary>
        /// id
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        public string flag { get; set; }

        /// <summary>
        /// Car type ids held as one string; the format is left to the code that writes it.
        /// </summary>
        public string cartypeIds { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 标识  1：普通订单 2：日租订单 3：陪驾订单 4：陪诊 5：陪护 6：搬家 7：货运 8：小件
        /// </summary>
        public int ordertypes { get; set; }

        /// <summary>
        /// 特色服务
        /// </summary>
        public string sku { get; set; }

        /// <summary>
        /// 支付总金额
        /// </summary>
        public decimal? payAmount { get; set; }

        /// <summary>
        /// 是否退款  false 否  true 是
        /// </summary>
        public bool isRefund { get; set; }

        /// <summary>
        /// 订单退款时间
        /// </summary>
        public DateTime? refundTime { get; set; }

        /// <summary>
        /// 第三方交易编号
        /// </summary>
        public string outno { get; set; }
    }
}

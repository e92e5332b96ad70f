using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Stop point recorded for an order; the type field tells a key pickup point (1) from a key
    /// return point (2).
    /// </summary>
    [TableName("OrderStopAddressInfo")]
    [Serializable]
    [PrimaryKey("Id")]
    public class OrderStopAddressInfo
    {
        /// <summary>
        /// Primary key; one order can own several stop rows.
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public decimal lng { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        public decimal lat { get; set; }

        /// <summary>
        /// 上传开关锁时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        ///订单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 1:接钥匙地址 2:归还钥匙地址
        /// </summary>
        public int type { get; set; }
    }
}

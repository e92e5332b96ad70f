using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单行驶轨迹点
    /// </summary>
    [TableName("OrderLocation")]
    [Serializable]
    [PrimaryKey("Id")]
    public class OrderLocation
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 司机/职人
        /// </summary>
        public Guid userid { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public decimal lng { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        public decimal lat { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        public decimal course { get; set; }

        /// <summary>
        /// 速度
        /// </summary>
        public decimal speed { get; set; }

        /// <summary>
        /// 定位时间
        /// </summary>
        public DateTime insertTime { get; set; }
    }
}

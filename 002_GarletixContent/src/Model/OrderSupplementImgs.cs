using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单补充图片
    /// </summary>
    [TableName("OrderSupplementImgs")]
    [Serializable]
    [PrimaryKey("Id")]
    public class OrderSupplementImgs
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 图片，逗号分隔
        /// </summary>
        public string Imgs { get; set; }
    }
}

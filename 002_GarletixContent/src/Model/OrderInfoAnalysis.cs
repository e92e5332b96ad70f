using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单信息统计
    /// 它关联订单字典数据项
    /// </summary>
    [TableName("OrderInfoAnalysis")]
    [Serializable]
    [PrimaryKey("Id")]
    public class OrderInfoAnalysis
    {
        /// <summary>
        /// 订单信息统计ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 对应订单字典数据项ID
        /// </summary>
        public Guid orderdictionaryid { get; set; }

        /// <summary>
        /// 对应订单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 对谁进行统计:1.代驾师;2.用户
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 标识  District 下单地区 ,  CartType 所用车型 ,  ServicLable 服务标签
        /// </summary>
        public string flag { get; set; }

        /// <summary>
        /// 插入时间
        /// </summary>
        public DateTime insertTime { get; set; }
    }
}

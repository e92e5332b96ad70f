using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Marks that an order was never pushed to a given driver. orderNo and userId identify the
    /// pair.
    /// </summary>
    [Serializable, TableName("OrderNeverPushRecord"), PrimaryKey("Id")]
    public class OrderNeverPushRecord
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 司机ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 插入时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }

    /// <summary>
    /// 司机当前类型
    /// </summary>
    public class CurrentClass
    {
        public string areaId { get; set; }

        public string carTypeId { get; set; }

        /// <summary>
        /// A string, while the other models hold WorkerTypeId as a Guid. Parse it before comparing.
        /// </summary>
        public string WorkerTypeId { get; set; }

    }
}

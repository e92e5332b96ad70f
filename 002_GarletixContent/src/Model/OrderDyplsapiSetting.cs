using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单阿里号码保护设置表
    /// </summary> 
    [Serializable, TableName("OrderDyplsapiSetting"), PrimaryKey("Id")]
    public class OrderDyplsapiSetting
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
        /// 货主电话
        /// </summary>
        public string shipperTel { get; set; }

        /// <summary>
        /// 司机电话
        /// </summary>
        public string driverTel { get; set; }

        /// <summary>
        /// 需要绑定的号码
        /// </summary>
        public string bindTel { get; set; }

        /// <summary>
        /// 保护生成的小号
        /// </summary>
        public string recorder_id { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 释放时间
        /// </summary>
        public DateTime outTime { get; set; }

        /// <summary>
        /// 状态更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

    }
}

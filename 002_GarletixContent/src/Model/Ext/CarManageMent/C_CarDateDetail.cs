using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarDateDetail")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarDateDetail
    {
        /// <summary>
        /// 日期主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 关联车辆主键
        /// </summary>
        public Guid carId { get; set; }
        /// <summary>
        /// 车牌登记日期
        /// </summary>
        public DateTime? carPlateRegisterDate { get; set; }
        /// <summary>
        /// 车辆登牌日期
        /// </summary>
        public DateTime? carDengPingDate { get; set; }
        /// <summary>
        /// 商业险日期
        /// </summary>
        public DateTime? carShangYeXianDate { get; set; }
        /// <summary>
        /// 强制险日期
        /// </summary>
        public DateTime? carQiangZhiXianDate { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarInsuranceRecord")]
    [PrimaryKeyAttribute("id")]
    public class C_CarInsuranceRecord
    {
        /// <summary>
        /// 投保主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 关联车辆
        /// </summary>
        public Guid carId { get; set; }
        /// <summary>
        /// 投保记录
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 图片1
        /// </summary>
        public Guid contentPicture { get; set; }
        /// <summary>
        /// 图片2
        /// </summary>
        public Guid contentPicture1 { get; set; }
        /// <summary>
        /// 图片3
        /// </summary>
        public Guid contentPicture2 { get; set; }
        /// <summary>
        /// 图片4
        /// </summary>
        public Guid contentPicture3 { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? updateTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

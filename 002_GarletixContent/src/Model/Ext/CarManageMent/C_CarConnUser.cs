using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarConnUser")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarConnUser
    {
        /// <summary>
        /// 联系人主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 车辆外键
        /// </summary>
        public Guid carId { get; set; }
        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 联系人电话
        /// </summary>
        public string userTel { get; set; }
        /// <summary>
        /// 联系人关系
        /// </summary>
        public string relationship { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

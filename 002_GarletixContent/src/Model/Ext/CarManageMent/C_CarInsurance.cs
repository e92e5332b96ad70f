using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarInsurance")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarInsurance
    {
        /// <summary>
        /// 保险主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 保司名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 保险类型 1个人 2公司
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

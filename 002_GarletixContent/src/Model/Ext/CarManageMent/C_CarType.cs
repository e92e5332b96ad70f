using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarType")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarType
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 品类名称
        /// </summary>
        public string typeName { get; set; }
        /// <summary>
        /// 品类编码
        /// </summary>
        public int typeCode { get; set; }
        /// <summary>
        /// Free-text note. V_C_CarInfo exposes it as CarType_remorks so it does not clash with the
        /// car and brand notes.
        /// </summary>
        public string remorks { get; set; }
    }
}

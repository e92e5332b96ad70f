using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarBrand")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarBrand
    {
        /// <summary>
        /// 品牌主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 中文名称
        /// </summary>
        public string chineseName { get; set; }
        /// <summary>
        /// 英文名称
        /// </summary>
        public string englishName { get; set; }
        /// <summary>
        /// 车型编码
        /// </summary>
        public string modelCode { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string nickName { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarResources")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarResources
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 文件夹路径
        /// </summary>
        public string path { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
    }
}

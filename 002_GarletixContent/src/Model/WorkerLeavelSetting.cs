using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 司机等级标准设置信息
    /// </summary>
    [Serializable, TableName("WorkerLeavelSetting"), PrimaryKey("Id")]
    public class WorkerLeavelSetting
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 配置项
        /// </summary>
        public string settingItem { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

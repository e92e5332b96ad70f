using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 司机等级标准关联信息
    /// </summary>
    [Serializable, TableName("WorkerLeavelCorrelation"), PrimaryKey("Id")]
    public class WorkerLeavelCorrelation
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 司机配置等级表ID
        /// </summary>
        public Guid useId { get; set; }
        /// <summary>
        /// 司机等级表ID
        /// </summary>
        public Guid userLeavelId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

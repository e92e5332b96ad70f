using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 司机等级标准信息
    /// </summary>
    [Serializable, TableName("WorkerLeavel"), PrimaryKey("Id")]
    public class WorkerLeavel
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 等级编码
        /// </summary>
        public string leavelCode { get; set; }

        /// <summary>
        /// 等级名称
        /// </summary>
        public string leavelName { get; set; }

        /// <summary>
        /// 地区ID，如果不设置,则默认为全国
        /// </summary>
        public string areaId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

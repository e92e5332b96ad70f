using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Links a driver level to a push level for one area. An unset areaId means the setting applies
    /// nationwide.
    /// </summary>
    [Serializable, TableName("WorkerPushAreaLeavelSetting"), PrimaryKey("Id")]
    public class WorkerPushAreaLeavelSetting
    {

        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 地区ID，如果不设置,则默认为全国模式
        /// </summary>
        public string areaId { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 司机等级
        /// </summary>
        public Guid userLeavelId { get; set; }

        /// <summary>
        /// 推单级别
        /// </summary>
        public string pushLeavel { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }


    }
}

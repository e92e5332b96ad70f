using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 司机等级标准基础信息
    /// </summary>
    [Serializable, TableName("V_WorkerLeavelInfoStandard"), PrimaryKey("UserLeavel_id")]
    public class V_WorkerLeavelInfoStandard
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid UserLeavel_id { get; set; }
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
        /// Holds the level's remorks. The prefix stops it clashing with the setting's remorks
        /// column in the flat row.
        /// </summary>
        public string UserLeavel_remorks { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public Guid UserLeavelSetting_id { get; set; }

        /// <summary>
        /// 配置项
        /// </summary>
        public string settingItem { get; set; }

        /// <summary>
        /// 配置值
        /// </summary>
        public string settingItemValue { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// Holds the setting's remorks, prefixed for the same reason as UserLeavel_remorks.
        /// </summary>
        public string UserLeavelSetting_remorks { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public Guid UserLeavelSettingCorrelaton_id { get; set; }

        /// <summary>
        /// 司机配置等级表ID
        /// </summary>
        public Guid userLeavelSettingId { get; set; }

        /// <summary>
        /// 司机等级表ID
        /// </summary>
        public Guid UserLeavelSettingCorrelaton_userLeavelId { get; set; }
    }
}

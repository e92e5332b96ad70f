using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Push level chosen per area and per user level; updateTime stays null until the row is first
    /// changed.
    /// </summary>
    [TableName("PushAreaLeavelSetting")]
    [Serializable]
    [PrimaryKey("Id")]
    public class PushAreaLeavelSetting
    {
        /// <summary>
        /// Primary key of the push setting.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 区域ID
        /// </summary>
        public string areaId { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 用户等级Id
        /// </summary>
        public Guid userLeavelId { get; set; }
        /// <summary>
        /// 推送级别
        /// </summary>
        public string pushLeavel { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime insertTime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? updateTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

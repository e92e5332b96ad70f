using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    /// <summary>
    /// Ties a subject to an area and a car grade, so one subject can apply to many areas.
    /// </summary>
    [TableName("SubjectAreaSetting")]
    [Serializable]
    [PrimaryKey("Id")]
    public class SubjectAreaSetting
    {
        /// <summary>
        /// Primary key of the area setting.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 问题Id
        /// </summary>
        public Guid subjectId { get; set; }
        /// <summary>
        /// 区域ID
        /// </summary>
        public string areaId { get; set; }
        /// <summary>
        /// 问题对应车辆等级Id
        /// </summary>
        public Guid carTypeId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

    }
}

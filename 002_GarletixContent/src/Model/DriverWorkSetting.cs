using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    /// <summary>
    /// One work-day setting for a city and car type.
    /// </summary>
    [Serializable, TableName("DriverWorkSetting"), PrimaryKey("Id")]
    public class DriverWorkSetting
    {

        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 缤纷日期
        /// </summary>
        public DateTime settingTime { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 车型
        /// </summary>
        public int carType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

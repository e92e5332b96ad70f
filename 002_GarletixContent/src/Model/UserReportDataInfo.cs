using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// One report count row per hour; year, month, day and hour sit in separate int columns so they
    /// can be grouped without date math.
    /// </summary>
    [TableName("UserReportDataInfo")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserReportDataInfo
    {
        /// <summary>
        /// Primary key of the report row.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 设备系统类型 1安卓  0 苹果
        /// </summary>
        public int devicesSysType { get; set; }
        /// <summary>
        /// 用户类型 1代驾师  0 客户 
        /// </summary>
        public int userType { get; set; }
        /// <summary>
        /// 车辆类型
        /// </summary>
        public int carType { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }
        /// <summary>
        /// 日期小时数
        /// </summary>
        public int userHourDate { get; set; }
        /// <summary>
        /// 年
        /// </summary>
        public int yearDate { get; set; }
        /// <summary>
        /// 月
        /// </summary>
        public int monthDate { get; set; }
        /// <summary>
        /// 日
        /// </summary>
        public int dayDate { get; set; }
        /// <summary>
        /// 插入时间
        /// </summary>
        public DateTime insertTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    /// <summary>
    /// One ranking snapshot for a driver over the period given by yearDate, monthDate, dayDate and
    /// season.
    /// </summary>
    [Serializable, TableName("DriverRanking"), PrimaryKey("Id")]
    public class DriverRanking
    {
        /// <summary>
        /// id
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 司机Id
        /// </summary>
        public Guid driverId { get; set; }

        /// <summary>
        /// A copy of the name at insert time, so later renames do not change past rankings.
        /// </summary>
        public string driverName { get; set; }

        /// <summary>
        /// 完单量
        /// </summary>
        public int finishOrderCount { get; set; }

        /// <summary>
        /// 五星好评单量
        /// </summary>
        public int fiveStarOrderCount { get; set; }

        /// <summary>
        /// 司机完成订单里程后产生的总费用
        /// </summary>
        public decimal orderSalary { get; set; }

        /// <summary>
        /// 年份
        /// </summary>
        public int yearDate { get; set; }

        /// <summary>
        /// 月份
        /// </summary>
        public int monthDate { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public int dayDate { get; set; }

        /// <summary>
        /// 司机完成订单的区域
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 季节
        /// </summary>
        public int season { get; set; }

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

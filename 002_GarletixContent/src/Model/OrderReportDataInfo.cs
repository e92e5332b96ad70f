using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("OrderReportDataInfo")]
    [PrimaryKey("Id")]
    public class OrderReportDataInfo
    {
        /// <summary>
        /// One fact row per order for reports; the hour, year, month and day are split into ints so
        /// they can be grouped on directly.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 0已下单
        /// 1已接单
        /// 5冻结
        /// 10已出发
        /// 15司机到达
        /// 20司机到达
        /// 25装货完成
        /// 30卸货完成
        /// 35已送达
        /// 40未接单取消
        /// </summary>
        public int status { get; set; }
        public int isPay { get; set; }
        public string areaName { get; set; }
        public int carType { get; set; }
        public decimal payAmount { get; set; }
        public int TerminalType { get; set; }
        /// <summary>
        /// Hour of the order, used to pick a two hour bucket in DifferentTimePeriods.
        /// </summary>
        public int orderHourDate { get; set; }
        public int yearDate { get; set; }
        public int monthDate { get; set; }
        public int dayDate { get; set; }
        public DateTime insertTime { get; set; }
        public string remorks { get; set; }
    }
    /// <summary>
    /// Order counts in twelve two hour buckets; the first bucket runs from 23:00 to 1:00 and
    /// crosses midnight.
    /// </summary>
    public class DifferentTimePeriods
    {
        /// <summary>
        /// 1点
        /// 23点-1点
        /// </summary>
        public int firstTime { get; set; }
        /// <summary>
        /// 2点
        /// 1点-3点
        /// </summary>
        public int secondTime { get; set; }
        /// <summary>
        /// 3点
        /// 3点-5点
        /// </summary>
        public int thirdTime { get; set; }
        /// <summary>
        /// 4点
        /// 5点-7点
        /// </summary>
        public int fourthTime { get; set; }
        /// <summary>
        /// 5点
        /// 7点-9点
        /// </summary>
        public int fivethTime { get; set; }
        /// <summary>
        /// 6点
        /// 9点-11点
        /// </summary>
        public int sixthTime { get; set; }
        /// <summary>
        /// 7点
        /// 11点-13点
        /// </summary>
        public int seventhTime { get; set; }
        /// <summary>
        /// 8点
        /// 13点-15点
        /// </summary>
        public int eighthTime { get; set; }
        /// <summary>
        /// 9点
        /// 15点-17点
        /// </summary>
        public int ninthTime { get; set; }
        /// <summary>
        /// 10点
        /// 17点-19点
        /// </summary>
        public int tenthTime { get; set; }
        /// <summary>
        /// 11点
        /// 19点-21点
        /// </summary>
        public int eleventhTime { get; set; }
        /// <summary>
        /// 12点
        /// 21点-23点
        /// </summary>
        public int twelfthTime { get; set; }
    }
    /// <summary>
    /// A name and count pair for area rankings.
    /// </summary>
    public class RegionalRanking
    {
        public string name { get; set; }
        public int value { get; set; }
    }
    /// <summary>
    /// Total finished orders and total order amount, used as report results.
    /// </summary>
    public class OrderBasicData
    {
        public int totalFinishOrderCount { get; set; }
        public decimal totalOrderAmount { get; set; }
    }
    /// <summary>
    /// Average monthly spending, kept as a decimal.
    /// </summary>
    public class AvgExpend
    {
        public decimal everyMonthAvgExpend { get; set; }
    }
}

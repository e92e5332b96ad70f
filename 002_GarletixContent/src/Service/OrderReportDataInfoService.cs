/*
 * Produces order-report statistics from OrderReportDataInfo: counts per two-hour slot, top-ten
 * areas, completed totals and monthly average paid amounts. GetDifferTimeOrderDataInfo and
 * GetFinishOrderCountAndSalary start a SELECT in a StringBuilder and pass it to
 * ConditionalMatching. ConditionalMatching appends AND clauses from a condition dictionary and
 * fills the parameter list in step with the @n indexes. Free-form keys pass CheckColumn before
 * being used as column names, and status values from OrderStatusEnum are inlined as numbers.
 */
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    public class OrderReportDataInfoService : ServiceBase<OrderReportDataInfo>
    {
        /// <summary>
        /// 获取时间段下单量统计
        /// </summary>
        /// <param name="conditions"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DifferentTimePeriods> GetDifferTimeOrderDataInfo(Dictionary<string, string> conditions, int status)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" SELECT ");
            // Twelve half-open two-hour buckets over orderHourDate: an hour of 13 counts only in
            // seventhTime (12 to under 14), and values outside 0 to 23 fall in none. With no GROUP
            // BY the result is a single row.
            sb.Append(" SUM(CASE WHEN orderHourDate>=0 AND  orderHourDate<2 THEN 1 ELSE 0 END) AS firstTime, ");
            sb.Append(" SUM(CASE WHEN orderHourDate>=2 AND  orderHourDate<4 THEN 1 ELSE 0 END) AS secondTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=4 AND  orderHourDate<6 THEN 1 ELSE 0 END) AS thirdTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=6 AND  orderHourDate<8 THEN 1 ELSE 0 END) AS fourthTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=8 AND  orderHourDate<10 THEN 1 ELSE 0 END) AS fivethTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=10 AND  orderHourDate<12 THEN 1 ELSE 0 END) AS sixthTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=12 AND  orderHourDate<14 THEN 1 ELSE 0 END) AS seventhTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=14 AND  orderHourDate<16 THEN 1 ELSE 0 END) AS eighthTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=16 AND  orderHourDate<18 THEN 1 ELSE 0 END) AS ninthTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=18 AND  orderHourDate<20 THEN 1 ELSE 0 END) AS tenthTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=20 AND  orderHourDate<22 THEN 1 ELSE 0 END) AS eleventhTime,");
            sb.Append(" SUM(CASE WHEN orderHourDate>=22 AND  orderHourDate<24 THEN 1 ELSE 0 END) AS twelfthTime");

            // status 1 counts only completed, paid orders; any other value counts all rows, and
            // WHERE 1=1 lets every appended condition start with AND.
            if (status == 1)
            {
                sb.Append(@" FROM OrderReportDataInfo WHERE status=" + (int)OrderStatusEnum.订单完成 + " AND isPay=1 ");
            }
            else
            {
                sb.Append(@" FROM OrderReportDataInfo WHERE 1=1 ");
            }
            List<object> parms = new List<object>();
            // ConditionalMatching appends to sb itself and returns its full text, so parms must be
            // this same list passed to Query.
            var sqlStr = ConditionalMatching(parms, conditions, sb);

            return Query<DifferentTimePeriods>(sqlStr, parms.ToArray()).ToList();
        }

        /// <summary>
        /// 获取省市下单量排行榜
        /// </summary>
        /// <returns></returns>
        public List<RegionalRanking> GetTopAreaRegionalInfo()
        {
            // Ranks areas by order count, highest first, keeping ten; ties at the tenth place have
            // no defined order.
            string orderStr = " SELECT TOP 10 COUNT(1) value,areaName as name FROM OrderReportDataInfo";
            List<object> list = new List<object>();

            orderStr += " GROUP BY areaName ORDER BY value DESC ";

            return Query<RegionalRanking>(orderStr, list.ToArray()).ToList();
        }

        /// <summary>
        /// 获取省市已完成量排行榜
        /// </summary>
        /// <returns></returns>
        public List<RegionalRanking> GetTopAreaFinishedOrderInfo()
        {
            // Same ranking limited to completed orders, whether paid or not.
            string orderStr = " SELECT TOP 10 COUNT(1) value,areaName as name FROM OrderReportDataInfo where status=" + (int)OrderStatusEnum.订单完成;
            List<object> list = new List<object>();

            orderStr += " GROUP BY areaName ORDER BY value DESC ";

            return Query<RegionalRanking>(orderStr, list.ToArray()).ToList();
        }

        /// <summary>
        /// 获取已完成总单量总薪资
        /// </summary>
        /// <returns></returns>
        public List<OrderBasicData> GetFinishOrderCountAndSalary(Dictionary<string, string> conditions)
        {
            StringBuilder sb = new StringBuilder();
            // Returns one row; COUNT is 0 and SUM is NULL when no completed, paid order matches.
            sb.Append("SELECT COUNT(1) totalFinishOrderCount,SUM(payAmount) totalOrderAmount FROM OrderReportDataInfo WHERE status="+(int)OrderStatusEnum.订单完成+" AND isPay=1 ");
            List<object> parms = new List<object>();

            var sqlStr = ConditionalMatching(parms, conditions, sb);

            return Query<OrderBasicData>(sqlStr, parms.ToArray()).ToList();

        }

        /// <summary>
        /// 条件匹配
        /// </summary>
        /// <param name="parms"></param>
        /// <param name="conditions"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        static string ConditionalMatching(List<object> parms, Dictionary<string, string> conditions, StringBuilder sb)
        {
            // Keys compare case-insensitively and empty values are skipped without using an index;
            // e.g. {yearDateStar: y, areaName: a} appends " AND yearDate>=@0 AND areaName like
            // '%'+@1+'%' " and parms becomes [y, a]. Indexes restart at 0 on each call, so the
            // SELECT passed in must carry no parameters of its own.
            if (conditions.Count > 0)
            {

                int i = 0;
                foreach (KeyValuePair<string, string> keyValuePair in conditions)
                {
                    switch (keyValuePair.Key.ToLower())
                    {
                        case "yeardatestar":
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                sb.Append(" AND yearDate>=@" + i.ToString());
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                        case "monthdatestar":
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                sb.Append(" AND monthDate>=@" + i.ToString());
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                        case "daydatestar":
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                sb.Append(" AND dayDate>=@" + i.ToString());
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                        case "yeardateend":
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                sb.Append(" AND yearDate<=@" + i.ToString());
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                        case "monthdateend":
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                sb.Append(" AND monthDate<=@" + i.ToString());
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                        case "daydateend":
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                sb.Append(" AND dayDate<=@" + i.ToString());
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                // Any other key becomes a contains match on that column, after
                                // CheckColumn allows only word characters, dots and brackets.
                                sb.Append(" AND " + CheckColumn(keyValuePair.Key) + " like '%'+@" + i.ToString() + "+'%' ");
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                    }
                }
            }
            return sb.ToString();
        }

        private static string CheckColumn(string name)
        {
            if (!Regex.IsMatch(name, @"^[\w\.\[\]]+$"))
                throw new ArgumentException("Invalid column name: " + name);
            return name;
        }


        /// <summary>
        /// 获取平均费用
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<AvgExpend> GetAverageConsumption(int type)
        {
            var sqlStr = "";
            // Motorcycle selects TerminalType 2, any other value TerminalType 3. One average per
            // month of the current year, ascending, rounded to two decimals; months without a
            // completed paid order give no row, so a list position is not a month number.
            if (type == (int)CarTypePtion.摩托车)
            {
                sqlStr = @" SELECT cast(round(SUM(payAmount)/COUNT(1),2)as numeric(11,2)) everyMonthAvgExpend   FROM OrderReportDataInfo WHERE status=" + (int)OrderStatusEnum.订单完成 + " AND isPay=1 AND TerminalType=2 AND yearDate=YEAR(GETDATE()) GROUP BY monthDate ORDER BY monthDate ASC ";
            }
            else
            {
                sqlStr = @" SELECT cast(round(SUM(payAmount)/COUNT(1),2)as numeric(11,2)) everyMonthAvgExpend   FROM OrderReportDataInfo WHERE status=" + (int)OrderStatusEnum.订单完成 + " AND isPay=1 AND TerminalType=3 AND yearDate=YEAR(GETDATE()) GROUP BY monthDate ORDER BY monthDate ASC ";
            }
            return Query<AvgExpend>(sqlStr).ToList();
        }

        /// <summary>
        /// 获取不同车型平均费用
        /// </summary>
        /// <param name="carType">车型类型</param>
        /// <param name="yearDate">年份</param>
        /// <returns></returns>
        public decimal GetDifferCarAvgExpend(int carType, int yearDate)
        {
            // Placeholders follow argument order: @0 is carType and @1 is yearDate, even though
            // yearDate comes first in the text.
            var sqlStr = @" SELECT cast(round(SUM(payAmount)/COUNT(1),2)as numeric(11,2)) everyMonthAvgExpend   FROM OrderReportDataInfo WHERE status=" + (int)OrderStatusEnum.订单完成 + " AND isPay=1 and yearDate=@1 and carType=@0";
            return ExecuteScalar<decimal>(sqlStr, carType, yearDate);
        }
    }
}

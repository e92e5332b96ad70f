/*
 * Produces worker ranking data from WorkerRanking rows, which store yearDate, monthDate and
 * dayDate separately. It offers a filtered page of raw rows and leaderboards that group rows per
 * worker and sum finishOrderCount, fiveStarOrderCount and orderSalary. The leaderboard queries
 * share one three-level shape. The innermost level groups and sums, the middle level numbers
 * workers with ROW_NUMBER by one total, and the outer level keeps the top 10, one worker, or one
 * page. Results map to WorkerDataTotalRanking by matching column aliases to its property names.
 */
using System;
using System.Collections.Generic;
using Garletix.Repository;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class WorkerRankingService : ServiceBase<WorkerRanking>
    {

        public Garletix.Repository.Page<WorkerRanking> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";
            var valueList = new List<object>();
            if (conditions.Count > 0)
            {
                int idx = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "workername":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND workername=@{0}", idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                        case "areaname":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND areaname=@{0}", idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                        case "yeardatestar":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND yearDate>=@{0}", idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                        case "monthdatestar":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND monthDate>=@{0}", idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                        case "daydatestar":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND dayDate>=@{0}", idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                        case "yeardateend":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND yearDate<=@{0}", idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                        case "monthdateend":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND monthDate<=@{0}", idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                        case "daydateend":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND dayDate<=@{0}", idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                        default:
                            // Unlisted keys become LIKE filters only when they name a
                            // WorkerRanking property, because the key goes into the SQL text.
                            if (!string.IsNullOrEmpty(item.Value) && IsColumn(item.Key))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += CheckOrderBy(orderby);
            var result = DbHelper.CurrentDb.Page<WorkerRanking>(pageIndex, pageSize, where, valueList.ToArray());
            return result;
        }


        /// <summary>
        /// Reflection match against WorkerRanking's property names, ignoring case.
        /// </summary>
        private static bool IsColumn(string name)
        {
            return typeof(WorkerRanking).GetProperties().Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Passes null or blank text through. Otherwise it requires order by plus comma-separated
        /// property names with an optional asc or desc, and throws ArgumentException if not. For
        /// example, "order by yearDate desc, monthDate" passes.
        /// </summary>
        private static string CheckOrderBy(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
                return orderby;
            var match = Regex.Match(orderby, @"^\s*order\s+by\s+(.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
                throw new ArgumentException("Invalid order by clause.", "orderby");
            foreach (var part in match.Groups[1].Value.Split(','))
            {
                var tokens = part.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2 || !IsColumn(tokens[0])
                    || (tokens.Length == 2 && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase)))
                    throw new ArgumentException("Invalid order by clause.", "orderby");
            }
            return orderby;
        }

        //新增马甲总点单量
        public List<WorkerDataTotalRanking> GetWorkerOrderByHistory(string WorkerId)
        {
            // Workers are numbered over everyone before the outer WHERE keeps one WorkerId, so
            // WorkerCurrentNumber is that worker's all-time position by total finished orders. No
            // time filter applies. WorkerName is not selected here, so it stays unset in the
            // result.
            string s = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalOrderCount DESC) WorkerCurrentNumber FROM "
                + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                + "SUM(orderSalary) WorkerTotalSalary,WorkerId FROM WorkerRanking  "
                + "GROUP BY WorkerId) TAS) TASN WHERE WorkerId=@0 ";

            var response = this
                .Query<WorkerDataTotalRanking>(s, WorkerId);
            return response.ToList();
        }

        //按类型获取排行榜
        public List<WorkerDataTotalRanking> GetWorkerRankingListByOrderType(int orderType)
        {
            string s = string.Empty;
            // orderType picks the total to rank by: 1 for finished orders, 2 for five-star count,
            // 3 for salary. Each case keeps only rows for the current year and month from the
            // database clock, and the top 10 by row number.
            switch (orderType)
            {
                case 1:
                    s = "SELECT TOP 10 * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalOrderCount DESC) WorkerCurrentNumber FROM "
                + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                + "WHERE yearDate=YEAR(GETDATE()) AND monthDate = MONTH(GETDATE()) "
                + "GROUP BY WorkerId,WorkerName) TAS) TASN ";
                    break;
                case 2:
                    s = "SELECT TOP 10 * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalCommentCount DESC) WorkerCurrentNumber FROM "
                        + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                        + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                        + "WHERE yearDate=YEAR(GETDATE()) AND monthDate = MONTH(GETDATE()) "
                        + "GROUP BY WorkerId,WorkerName) TAS) TASN ";
                    break;
                case 3:
                    s = "SELECT TOP 10 * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalSalary DESC) WorkerCurrentNumber FROM "
                        + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                        + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                        + "WHERE yearDate=YEAR(GETDATE()) AND monthDate = MONTH(GETDATE()) "
                        + "GROUP BY WorkerId,WorkerName) TAS) TASN ";
                    break;

                default:
                    break;
            }
            // orderType is also passed as @0, which none of the queries reference.
            var response = this
                .Query<WorkerDataTotalRanking>(s, orderType);
            return response.ToList();
        }

        //按类型获取上月排行榜
        public List<WorkerDataTotalRanking> GetWorkerRankingListByLastMonth(int orderType)
        {
            string s = string.Empty;
            // Same three rankings for the previous month. Year and month both come from one date
            // shifted back a month, so in January the query takes yearDate of the previous year
            // with monthDate 12.
            switch (orderType)
            {
                case 1:
                    s = "SELECT TOP 10 * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalOrderCount DESC) WorkerCurrentNumber FROM "
                + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                    + "WHERE yearDate=YEAR(DATEADD(MONTH,-1,GETDATE())) AND monthDate = MONTH(DATEADD(MONTH,-1,GETDATE()))  "
                + "GROUP BY WorkerId,WorkerName) TAS) TASN ";
                    break;
                case 2:
                    s = "SELECT TOP 10 * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalCommentCount DESC) WorkerCurrentNumber FROM "
                        + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                        + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                        + "WHERE yearDate=YEAR(DATEADD(MONTH,-1,GETDATE())) AND monthDate = MONTH(DATEADD(MONTH,-1,GETDATE()))  "
                        + "GROUP BY WorkerId,WorkerName) TAS) TASN ";
                    break;
                case 3:
                    s = "SELECT TOP 10 * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalSalary DESC) WorkerCurrentNumber FROM "
                        + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                        + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                        + "WHERE yearDate=YEAR(DATEADD(MONTH,-1,GETDATE()))  AND monthDate = MONTH(DATEADD(MONTH,-1,GETDATE()))  "
                        + "GROUP BY WorkerId,WorkerName) TAS) TASN ";
                    break;

                default:
                    break;
            }
            var response = this
                .Query<WorkerDataTotalRanking>(s, orderType);
            return response.ToList();
        }

        //按类型获取排行榜当前马甲数据
        public List<WorkerDataTotalRanking> GetWorkerRankingModelByOrderType(int orderType, string WorkerId)
        {
            string s = string.Empty;
            // Same current-month rankings as GetWorkerRankingListByOrderType. The worker filter
            // sits outside the numbering, so the returned row keeps that worker's position among
            // everyone.
            switch (orderType)
            {
                case 1:
                    s = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalOrderCount DESC) WorkerCurrentNumber FROM "
                + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                + "WHERE yearDate=YEAR(GETDATE()) AND monthDate = MONTH(GETDATE()) "
                + "GROUP BY WorkerId,WorkerName) TAS) TASN WHERE WorkerId=@1 ";
                    break;
                case 2:
                    s = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalCommentCount DESC) WorkerCurrentNumber FROM "
                        + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                        + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                        + "WHERE yearDate=YEAR(GETDATE()) AND monthDate = MONTH(GETDATE()) "
                        + "GROUP BY WorkerId,WorkerName) TAS) TASN WHERE WorkerId=@1 ";
                    break;
                case 3:
                    s = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalSalary DESC) WorkerCurrentNumber FROM "
                        + "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount,SUM(fiveStarOrderCount) WorkerTotalCommentCount,"
                        + "SUM(orderSalary) WorkerTotalSalary,WorkerId,WorkerName FROM WorkerRanking "
                        + "WHERE yearDate=YEAR(GETDATE()) AND monthDate = MONTH(GETDATE()) "
                        + "GROUP BY WorkerId,WorkerName) TAS) TASN WHERE WorkerId=@1 ";
                    break;

                default:
                    break;
            }
            // orderType fills @0, which the SQL doesn't use, so WorkerId is written as @1 to bind
            // the second argument. This path runs a raw Query and maps the first table of the
            // result through ModelConvertHelper, instead of the typed Query used elsewhere.
            var ds = DbHelper.CurrentDb.Query(s, orderType, WorkerId);
            var response = ModelConvertHelper<WorkerDataTotalRanking>.ConvertToModel(ds.Tables[0]);
            return response.ToList();
        }

        //获取排行榜人员列表
        public List<WorkerDataTotalRanking> GetTopHundredWorkerRankingInfo(int pageIndex, int pageSize)
        {
            // Ranks all workers by all-time salary and pages by rank: it keeps rows numbered above
            // (pageIndex-1)*pageSize, capped at pageSize rows. With pageIndex 3 and pageSize 10,
            // the filter keeps ranks above 20 and TOP takes 10 of them, meaning ranks 21 to 30.
            // pageIndex is @0 and pageSize is @1, matching the argument order below.
            string s = "SELECT TOP (@1) * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY WorkerTotalSalary DESC) WorkerCurrentNumber FROM " +
                "(SELECT SUM(finishOrderCount) WorkerTotalOrderCount, SUM(fiveStarOrderCount) WorkerTotalCommentCount,SUM(orderSalary) WorkerTotalSalary, " +
                "WorkerId,WorkerName FROM WorkerRanking GROUP BY WorkerId,WorkerName) TAS) TASN " +
                "WHERE WorkerCurrentNumber > (@0-1)*@1 ";


            var list = this.Query<WorkerDataTotalRanking>(s, pageIndex, pageSize);

            return list.ToList();
        }
    }
    /// <summary>
    /// Holds one worker's summed totals and rank. The property names match the SQL aliases, and
    /// WorkerCurrentNumber is long because ROW_NUMBER returns bigint.
    /// </summary>
    public class WorkerDataTotalRanking
    {
        // 统计数据
        public int WorkerTotalOrderCount { get; set; }
        public int WorkerTotalCommentCount { get; set; }
        public decimal WorkerTotalSalary { get; set; }
        public long WorkerCurrentNumber { get; set; }
        public Guid WorkerId { get; set; }
        public string WorkerName { get; set; }
    }
}

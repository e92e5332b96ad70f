/*
 * Reads rows of the worker VIP snap-buy log table with the same ServiceBase and DbHelper.CurrentDb
 * helpers. Page and GetTotalAmountAsSo build a WHERE clause from a dictionary of filter keys,
 * using numbered @n placeholders whose values are gathered in args in the same order. Page pages
 * the matching rows with a checked sort clause, while GetTotalAmountAsSo returns the sum of amount
 * for them. The remaining methods run fixed lookups by user, counts and sums over a date range, a
 * random sample and a list used for status resets.
 */
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Common;

namespace Garletix.Content.Service
{
   public class WorkerVIPSnapBuyLogService: ServiceBase<WorkerVIPSnapBuyLog>
    {

        /// <summary>
        /// Shuffles a pool of at most 300 log rows with NEWID() and returns the first 20. Because
        /// the pool's TOP has no ORDER BY, which rows make up the pool is left to the server.
        /// </summary>
        public List<WorkerVIPSnapBuyLog> GetVIPSettingRandList()
        {
            string strSql = "select top 20 * from (select top 300 * from WorkerVIPSnapBuyLog) as tb order by  NEWID() ";
            return Query(strSql).ToList();
        }

        public Page<WorkerVIPSnapBuyLog> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            string strWhere = " WHERE 1=1 ";
            List<object> args = new List<object>();
            if (query.Count > 0)
            {
                int i = 0;

                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            // The "star" and "end" keys set an inclusive range on createTime.
                            strWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "freetype":
                            // A freetype of "0" keeps free purchases (amount 0), and "1" keeps
                            // paid ones. Other values are ignored.
                            if (item.Value=="0")
                            {
                                strWhere += string.Format(" AND amount=0");
                            }
                            else if (item.Value=="1")
                            {
                                strWhere += string.Format(" AND amount>0");
                               
                            }
                          
                            break;
                        case "end":
                            strWhere += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "userids":
                           // Here "userids" is matched as a substring against WorkerPoint city
                           // names, not against user ids.
                           strWhere+= string.Format(" AND userId in ( select userid from WorkerPoint where city like '%'+@{0}+'%') ", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "mycity":
                            // "1" makes the filter always false, so no rows return. Any other
                            // value is split on commas, with one placeholder per city; for
                            // example, "A,B,C" starting at i 0 yields "@0,@1,@2".
                            if (item.Value=="1")
                            {
                                strWhere += string.Format(" AND 1=2 ");
                            }
                            else
                            {
                                string[] s1 = item.Value.Split(',');
                                string scitys = "";
                                foreach (var s in s1)
                                {
                                    scitys += "@" + i + ",";
                                    i++;
                                    args.Add(s);
                                }

                                strWhere += string.Format(" AND userId in (SELECT  userid from WorkerPoint where city  in ({0})) ", scitys.TrimEnd(','));
                            }
                            break;
                        case "workertype":
                            strWhere += string.Format(" AND userid in ( select id from [UserWorker] where WorkerType=@{0})", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "recentday":
                            // "days|limit" counts the user's orders (as businessid) from the last
                            // days-1 days and keeps the row when that count is below limit. This
                            // case consumes two placeholders.
                            string[] days = item.Value.Split('|');
                            strWhere += string.Format(" AND (select count(1) from [order] where businessid=userId and DATEDIFF(DAY,createtime,getdate())<@{0} )<@{1}", i, i + 1);
                            i += 2;
                            args.Add(days[0]);
                            args.Add(days[1]);
                            break;
                        case "cbvip":
                            // Keeps users with exactly one row in this log.
                            strWhere += string.Format("  AND userid IN (SELECT userid FROM WorkerVIPSnapBuyLog group by userid HAVING  COUNT(*) =1) ");
                            break;
                           
                        default:
                            // Unrecognised keys are used as column names only when they consist of
                            // word characters, dots or brackets. Their non-empty value becomes a
                            // bound contains-pattern.
                            if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[\w\.\[\]]+$"))
                            {
                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }

            }

            


            // A blank orderby adds nothing; otherwise OrderByClause checks it or throws before the
            // query is built.
            strWhere += OrderByClause(orderby);

            return DbHelper.CurrentDb.Page<WorkerVIPSnapBuyLog>(pageIndex, pageSize, strWhere, args.ToArray());

        }

        /// <summary>
        /// Accepts only "ORDER BY" followed by comma-separated plain column names with an optional
        /// ASC or DESC each, matched without regard to case, because the text goes into the SQL
        /// unparameterised.
        /// </summary>
        private static string OrderByClause(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
            {
                return orderby;
            }
            if (!Regex.IsMatch(orderby, @"^\s*ORDER\s+BY\s+[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("Invalid sort expression.", "orderby");
            }
            return orderby;
        }
        public List<WorkerVIPSnapBuyLog> GetVIPSettingByUserId(string userId)
        {
            string strSql = "SELECT * FROM WorkerVIPSnapBuyLog WHERE userId =@0 ORDER BY createTime DESC";
            return Query(strSql, userId).ToList();
        }

        public WorkerVIPSnapBuyLog GetTopOneVIPSettingByUserId(string userId)
        {
            // Returns the user's most recent log row by createTime.
            string strSql = "SELECT TOP 1 * FROM WorkerVIPSnapBuyLog WHERE userId =@0 ORDER BY createTime DESC ";
            return FirstOrDefault(strSql, userId);

        }

        public decimal GetTotalAmount(Dictionary<string, string> query)
        {
            // Sums amount over the whole log, and the query argument does not affect the result.
            string strWhere = "SELECT sum(amount) FROM [WorkerVIPSnapBuyLog] WHERE  1=1 ";

            return ExecuteScalar<decimal>(strWhere);
        }


        public int  GeWorkerSnapVipCount(DateTime dt1,DateTime dt2)
        {
            // The range is half-open: a row at exactly dt1 counts and a row at exactly dt2 does
            // not. This lets consecutive ranges share a boundary without counting a row twice.
            string strSql = "SELECT COUNT(1) FROM dbo.[WorkerVIPSnapBuyLog] WHERE createTime>=@0 and  createTime<@1";
            return ExecuteScalar<int>(strSql, dt1,dt2);
        }

        public decimal GeWorkerMonthVipAmount(DateTime dt1, DateTime dt2)
        {
            // Sums amount over the same half-open createTime range as the count above.
            string strSql = "SELECT sum(amount) FROM dbo.[WorkerVIPSnapBuyLog] WHERE createTime>=@0 and  createTime<@1";
            return ExecuteScalar<decimal>(strSql, dt1, dt2);
        }

        /// <summary>
        /// Applies the same dictionary filters as Page but returns the sum of amount for the
        /// matching rows, with no paging or sort.
        /// </summary>
        public decimal GetTotalAmountAsSo(Dictionary<string, string> query)
        {
            string strWhere = "SELECT sum(amount) FROM [WorkerVIPSnapbuyLog] WHERE  1=1 ";
            List<object> args = new List<object>();

            if (query.Count > 0)
            {
                int i = 0;

                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            strWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "freetype":
                            if (item.Value == "0")
                            {
                                strWhere += string.Format(" AND amount=0");
                            }
                            else if (item.Value == "1")
                            {
                                strWhere += string.Format(" AND amount>0");

                            }

                            break;
                        case "end":
                            strWhere += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "userids":
                            strWhere += string.Format(" AND userid in ( select userid from WorkerPoint where city like  '%'+@{0}+'%')", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "mycity":
                            if (item.Value=="1")
                            {
                                strWhere += string.Format(" AND 1=2 ");
                            }
                            else
                            {
                                string[] s1 = item.Value.Split(',');
                                string scitys = "";
                                foreach (var s in s1)
                                {
                                    scitys += "@" + i + ",";
                                    i++;
                                    args.Add(s);
                                }

                                // Unlike the other mycity filters, this one compares the city
                                // column of the log rows directly with the listed cities instead
                                // of going through WorkerPoint.
                                strWhere += string.Format(" AND city in ({0}) ", scitys.TrimEnd(','));
                            }
                           


                            break;
                        case "workertype":
                            strWhere += string.Format(" AND userid in ( select id from [UserWorker] where WorkerType=@{0})", i);
                            i++;
                            args.Add(item.Value);

                            break;
                        case "recentday":
                            string[] days = item.Value.Split('|');
                            // Same "days|limit" form as in Page, and it likewise needs the '|'
                            // separator for days[1] to exist.
                            strWhere += string.Format(" AND (select count(1) from [order] where businessid=userId and DATEDIFF(DAY,createtime,getdate())<@{0} )<@{1}", i, i + 1);
                            i += 2;
                            args.Add(days[0]);
                            args.Add(days[1]);
                            break;
                        case "cbvip":
                            strWhere += string.Format("  AND userid IN (SELECT userid FROM WorkerVIPSnapbuyLog group by userid HAVING  COUNT(*) =1) ");
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[\w\.\[\]]+$"))
                            {
                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            
        
          
            // The placeholders written into strWhere are bound from args in their original order.
            return ExecuteScalar<decimal>(strWhere, args.ToArray());
        }

        public WorkerVIPSnapBuyLog GetHundredVIPSettingByUserId(Guid userId)
        {
            // Finds the newest log row for the user whose serviceDays equals 100.
            string strSql = "SELECT TOP 1 * FROM WorkerVIPSnapBuyLog WHERE userId=@0 and serviceDays=100 ORDER BY createTime DESC ";
            return FirstOrDefault(strSql, userId);
        }

        public List<WorkerVIPSnapBuyLog> GetWorkerVIPSettingStatusReset()
        {
            // Lists rows of isVIPUser workers whose endTime has passed, followed by every row of
            // users with more than one log row. UNION ALL keeps a row that matches both parts
            // twice.
            string strSql = "SELECT UC.* FROM [WorkerVIPSnapBuyLog] AS UC " +
                "INNER JOIN [UserWorker] AS U ON UC.userId =U.id " +
                "AND U.isVIPUser =1 " +
                "AND UC.endTime <=GETDATE() " +
                "UNION ALL" +
                "(SELECT * FROM [WorkerVIPSnapBuyLog] " +
                "WHERE userId IN (SELECT userId FROM [WorkerVIPSnapBuyLog] GROUP BY userId HAVING COUNT(*)>1))";
            return Query(strSql).ToList();
        }
    }
}

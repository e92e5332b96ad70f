/*
 * Reads and sums the UserVIPSnapBuyLog table of VIP package purchases. It returns random samples,
 * per-user history, counts and sums over date ranges, and a filtered page listing. Page and
 * GetTotalAmountAsSo turn the same dictionary of filter keys into SQL fragments with positional
 * placeholders @0, @1 and so on, so a list and its total built from the same dictionary cover the
 * same rows. Caller-supplied column names pass through QuoteColumn, and sort clauses pass through
 * OrderByClause, before they reach the SQL text. Each public method issues one query through the
 * ServiceBase helpers or DbHelper.CurrentDb and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class UserVIPSnapBuyLogService : ServiceBase<UserVIPSnapBuyLog>
    {
        /// <summary>
        /// 随机获取VIP配置记录20个
        /// </summary>
        /// <returns></returns>
        public List<UserVIPSnapBuyLog> GetVIPSettingRandList()
        {
            // The inner TOP 300 has no ORDER BY, so which 300 rows it takes is up to the server.
            // Ordering those by NEWID() shuffles them, and TOP 20 keeps a random 20, or fewer when
            // the table holds fewer than 20 rows.
            string sql = "select top 20 * from (select top 300 * from UserVIPSnapBuyLog) as tb order by  NEWID() ";
            return Query<UserVIPSnapBuyLog>(sql).ToList();
        }

        /// <summary>
        /// 获取车主VIP购买记录
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<UserVIPSnapBuyLog> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // Starts from an always-true condition so that every filter below can be appended the
            // same way, as " AND ...". The string is only a WHERE fragment, not a full statement.
            var sql = " WHERE 1=1 ";
            var args = new List<object>();
            if (query.Count > 0)
            {
                // index is the number of the next placeholder. It must rise by one for each value
                // added to args, because @n binds to args[n]. Keys that add no value (freetype,
                // cbvip, or an empty default) leave it unchanged.
                int index = 0;
                foreach (var item in query)
                {
                    // Keys are matched case-insensitively. Placeholders are numbered in the
                    // dictionary's enumeration order, and this stays consistent because the SQL
                    // text and args are built in the same pass.
                    switch (item.Key.ToLower())
                    {                       
                        case "star":
                            // "star" and "end" bound createTime inclusively on both sides, and the
                            // value is passed as the given string.
                            sql += string.Format($" AND createTime>=@{index} ");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "freetype":
                            // Only "1" and "2" add a condition, written as literals. Any other
                            // value leaves the order type unfiltered.
                            if (item.Value == "1")
                            {
                                sql += string.Format($" AND ordertypes=1");

                            }
                            else if (item.Value == "2")
                            {
                                sql += string.Format($" AND ordertypes=2");
                            }
                            break;
                        case "end":
                            sql += string.Format($" AND createTime<=@{index} ");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "userids":
                            // Keeps users whose DriverPoint city contains the value anywhere; for
                            // example, value "X" matches the cities "X", "AX" and "XB".
                            sql += string.Format($" AND userId in ( select userid from DriverPoint where city like '%'+@{index}+'%') ");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "mycity":
                            // Value "1" appends a condition that is never true, so the page comes
                            // back empty. Any other value is read as a comma-separated list of
                            // exact city names.
                            if (item.Value == "1")//市内
                            {
                                sql += string.Format(" AND 1=2 ");
                            }
                            else
                            {
                                // Each name gets its own placeholder. With index 2 and value
                                // "A,B", this builds "@2,@3", adds "A" and "B" to args, and leaves
                                // index at 4.
                                var dArr = item.Value.Split(',');
                                var dStr = "";
                                foreach (var d in dArr)
                                {
                                    dStr += "@" + index + ",";
                                    index++;
                                    args.Add(d);
                                }
                                // TrimEnd drops the comma left after the last placeholder.
                                sql += string.Format($" AND userId in (SELECT  userid from DriverPoint where city  in ({dStr.TrimEnd(',')})) ");
                            }
                            break;
                        case "workertype":
                            // Compares the value with WorkerType in Userbusiness, matching that
                            // table's id against userid.
                            sql += string.Format($" AND userid in ( select id from [Userbusiness] where WorkerType=@{index})");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "recentday":
                            // Expects the value as "days|limit"; a value without "|" throws
                            // IndexOutOfRangeException. For "30|5", it keeps users with fewer than
                            // 5 rows in [order] whose businessid is the user and whose createtime
                            // is less than 30 days old. Two placeholders are used, so index
                            // advances by 2.
                            sql += string.Format($" AND (select count(1) from [order] where businessid=userId and DATEDIFF(DAY,createtime,getdate())<@{index} )<@{index + 1}");
                            index += 2;
                            args.Add(item.Value.Split('|')[0]);
                            args.Add(item.Value.Split('|')[1]);
                            break;
                        case "cbvip":
                            // Keeps only users who appear in this table exactly once, meaning
                            // users with a single purchase record.
                            sql += string.Format($"  AND userid IN (SELECT userid FROM UserVIPSnapBuyLog group by userid HAVING  COUNT(*) =1) ");
                            break;
                        default:
                            // Any other key is taken as a column name and matched with a contains
                            // LIKE. Empty or null values are skipped without using up a
                            // placeholder.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format($" AND {QuoteColumn(item.Key)} like '%'+@{index}+'%' ");
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // OrderByClause either returns the clause unchanged or throws, so a bad sort string
            // fails before any query runs.
            sql += OrderByClause(orderby);
            return DbHelper.CurrentDb.Page<UserVIPSnapBuyLog>(pageIndex, pageSize, sql, args.ToArray());
        }
        /// <summary>
        /// 根据userId获取vip购买记录
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<UserVIPSnapBuyLog> GetVIPSettingByUserId(string userId)
        {
            string sql = "SELECT * FROM UserVIPSnapBuyLog WHERE userId =@0 ORDER BY createTime DESC";
            return Query<UserVIPSnapBuyLog>(sql, userId).ToList();
        }
        /// <summary>
        ///获取当前购买弟记录
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public UserVIPSnapBuyLog GetTopOneVIPSettingByUserId(string userId)
        {
            // Returns only the single newest record by createTime. If two records share the same
            // createTime, the server chooses between them.
            string sql = "SELECT TOP 1 * FROM UserVIPSnapBuyLog WHERE userId =@0 ORDER BY createTime DESC ";
            return FirstOrDefault(sql, userId);
        }

        /// <summary>
        /// 获取总金额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetTotalAmount(Dictionary<string, string> query)
        {
            var sql = "SELECT sum(amount) FROM [UserVIPSnapBuyLog] WHERE  1=1 ";           
            return ExecuteScalar<decimal>(sql);
        }

        /// <summary>
        /// 平台车主VIP套餐订单数量
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public int GeDriverSnapVipCount(DateTime dt1,DateTime dt2)
        {
            // The range is half-open (createTime >= dt1 and < dt2). With dt1 as the first day of a
            // month and dt2 as the first day of the next month, each record in that month is
            // counted once, and adjacent ranges never count a record twice.
            string sql = "SELECT COUNT(*) FROM dbo.[UserVIPSnapBuyLog] WHERE createTime>=@0 and  createTime<@1";
            return ExecuteScalar<int>(sql, dt1,dt2);
        }

        /// <summary>
        /// 平台车主VIP套餐订单金额
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public decimal GeDriverSnapVipAmount(DateTime dt1, DateTime dt2)
        {
            // Uses the same half-open range as GeDriverSnapVipCount but sums amount instead of
            // counting rows.
            string sql = "SELECT sum(amount) FROM dbo.[UserVIPSnapBuyLog] WHERE createTime>=@0 and  createTime<@1";
            return ExecuteScalar<decimal>(sql, dt1, dt2);
        }

        /// <summary>
        /// 统计会员次数
        /// </summary>
        /// <returns></returns>
        public List<int> GetTotalVipCount()
        {
            // Returns one count per user, with no user id alongside and no ordering. For example,
            // users with 3 and 1 purchases yield [3, 1] in some order.
            var sql = " select count(1) cnt from userVIPSnapBuyLog group by userid";
            return Query<int>(sql).ToList();
        }

        /// <summary>
        /// 获取总金额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetTotalAmountAsSo(Dictionary<string, string> query)
        {
            // Uses the same filter keys and placeholder numbering as Page. Given the same
            // dictionary, it sums amount over exactly the rows Page lists, across all pages.
            var sql = "SELECT sum(amount) FROM [UserVIPSnapBuyLog] WHERE  1=1 ";
            var args = new List<object>();
            if (query.Count > 0)
            {
                int index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            sql += string.Format($" AND createTime>=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "freetype":
                            if (item.Value == "1")
                            {
                                sql += string.Format($" AND ordertypes=1");

                            }
                            else if (item.Value == "2")
                            {
                                sql += string.Format($" AND ordertypes=2");
                            }
                            break;
                        case "end":
                            sql += string.Format($" AND createTime<=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "userids":
                            sql += string.Format($" AND userId in ( select userid from DriverPoint where city like '%'+@{index}+'%') ");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "mycity":
                            // As in Page, value "1" adds a never-true condition, so the sum covers
                            // no rows.
                            if (item.Value == "1")//市内
                            {
                                sql += string.Format(" AND 1=2 ");
                            }
                            else
                            {
                                var dArr = item.Value.Split(',');
                                var dStr = "";
                                foreach (var d in dArr)
                                {
                                    dStr += "@" + index + ",";
                                    index++;
                                    args.Add(d);
                                }
                                sql += string.Format($" AND userId in (SELECT  userid from DriverPoint where city  in ({dStr.TrimEnd(',')})) ");
                            }
                            break;
                        case "workertype":
                            sql += string.Format($" AND userid in ( select id from [Userbusiness] where WorkerType=@{index})");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "recentday":
                            // Expects "days|limit" as in Page, and uses two placeholders, so index
                            // advances by 2.
                            sql += string.Format($" AND (select count(1) from [order] where businessid=userId and DATEDIFF(DAY,createtime,getdate())<@{index} )<@{index + 1}");
                            index += 2;
                            args.Add(item.Value.Split('|')[0]);
                            args.Add(item.Value.Split('|')[1]);
                            break;
                        case "cbvip":
                            sql += string.Format($"  AND userid IN (SELECT userid FROM UserVIPSnapBuyLog group by userid HAVING  COUNT(*) =1) ");
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format($" AND {QuoteColumn(item.Key)} like '%'+@{index}+'%' ");
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // Placeholders @0 to @n-1 bind to args in order. An empty dictionary sums the whole
            // table.
            return ExecuteScalar<decimal>(sql, args.ToArray());
        }

        /// <summary>
        /// 获取vip信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public UserVIPSnapBuyLog GetHundredVIPSettingByUserId(Guid userId)
        {
            // Returns the newest record for the user whose serviceDays is exactly 100; records
            // with other package lengths are not considered.
            string sql = "SELECT TOP 1 * FROM UserVIPSnapBuyLog WHERE userId=@0 and serviceDays=100 ORDER BY createTime DESC ";
            return FirstOrDefault(sql, userId);
        }

        /// <summary>
        ///获取vip过期司机
        /// </summary>
        /// <returns></returns>
        public List<UserVIPSnapBuyLog> GetWorkerVIPSettingStatusReset()
        {
            // Combines two row sets with UNION ALL. The first is records already past endTime for
            // users marked isVIPUser = 1 in UserWorker. The second is every record of any user
            // with more than one record. UNION ALL keeps duplicates, so a row that falls in both
            // sets is returned twice.
            string sql = "SELECT UC.* FROM [UserVIPSnapBuyLog] AS UC INNER JOIN [UserWorker] AS U ON UC.userId =U.id AND U.isVIPUser =1 AND UC.endTime <=GETDATE() UNION ALL(SELECT * FROM [UserVIPSnapBuyLog] WHERE userId IN (SELECT userId FROM [UserVIPSnapBuyLog] GROUP BY userId HAVING COUNT(*)>1))";
            return Query<UserVIPSnapBuyLog>(sql).ToList();
        }

        /// <summary>
        /// Wraps a caller-supplied key in brackets and doubles any "]" so that it stays a single
        /// identifier; for example, "a]b" becomes "[a]]b]".
        /// </summary>
        private static string QuoteColumn(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Null or whitespace passes through unchanged, and appending null to a string adds
        /// nothing. Otherwise the text must be "order by" followed by comma-separated column names,
        /// each optionally bracketed, optionally qualified once, and optionally followed by asc or
        /// desc. "order by createTime desc, [id]" passes, while "order by len(name)" throws
        /// ArgumentException because parentheses are not allowed.
        /// </summary>
        private static string OrderByClause(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
            {
                return orderby;
            }
            if (!Regex.IsMatch(orderby, @"^\s*order\s+by\s+(\[?\w+\]?\.)?\[?\w+\]?(\s+(asc|desc))?(\s*,\s*(\[?\w+\]?\.)?\[?\w+\]?(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("invalid order by clause", nameof(orderby));
            }
            return orderby;
        }

    }
}

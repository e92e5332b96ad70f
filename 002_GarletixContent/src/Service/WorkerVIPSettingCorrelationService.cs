/*
 * Reads rows of the worker VIP setting correlation table through the ServiceBase query helpers and
 * DbHelper.CurrentDb. Page and PageNoOrder turn a dictionary of filter keys into a WHERE clause
 * with numbered @n placeholders. They collect the matching values in an args list in the same
 * order, append a sort clause that OrderByClause has checked, and pass both to the paging call.
 * Page starts from every row, while PageNoOrder starts only from rows whose endtime is still
 * ahead. The other methods run fixed queries: by user id, by service days or by a fixed set of
 * settings, plus a random sample and a list used for status resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class WorkerVIPSettingCorrelationService : ServiceBase<WorkerVIPSettingCorrelation>
    {

        /// <summary>
        /// Returns up to 20 rows in random order. NEWID() shuffles a pool of at most 300 rows, and
        /// because the inner TOP 300 has no ORDER BY, the server decides which 300 rows form that
        /// pool.
        /// </summary>
        public List<Content.Model.WorkerVIPSettingCorrelation> GetVIPSettingRandList()
        {
            string strSql = "select top 20 * from (select top 300 * from workerVIPSettingCorrelation) as tb order by  NEWID() ";
            return Query(strSql).ToList();
        }
        /// <summary>
        /// Builds the filter text and its argument list in one pass over the query dictionary, then
        /// appends the sort clause. The same key handling appears in PageNoOrder, so a change to
        /// one switch usually needs the same change in the other.
        /// </summary>
        public Page<Content.Model.WorkerVIPSettingCorrelation> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // Starting with "1=1" lets every filter below begin with " AND" no matter how many
            // filters came before it. An empty dictionary leaves just this clause plus the sort,
            // and a null dictionary throws NullReferenceException at query.Count.
            string strWhere = " WHERE 1=1 ";
            List<object> args = new List<object>();
            if (query.Count > 0)
            {
                // The counter i is the number of the next placeholder. Each case that writes @i
                // appends exactly one value to args and then increments i, so @n always refers to
                // args[n]. Breaking that order would bind values to the wrong placeholders.
                int i = 0;

                foreach (var item in query)
                {
                    // Keys are matched without regard to case, but values such as "0", "1" and "|"
                    // are compared exactly as given.
                    switch (item.Key.ToLower())
                    {
                        // The "star" and "end" values bound the range on createTime, with both
                        // ends inclusive.
                        case "star":
                            strWhere += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "freetype":
                            // A freetype of "0" keeps only rows with amount 0, and "1" keeps only
                            // rows with a positive amount. Any other value adds no filter.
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
                            // Despite its key, "userids" carries a city fragment. It keeps rows
                            // whose user has a WorkerPoint row with a city containing that text.
                            strWhere += string.Format(" AND userId in ( select userid from WorkerPoint where city like '%'+@{0}+'%') ", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "mycity":
                            // A value of exactly "1" adds a condition that is never true, so the
                            // page comes back empty.
                            if (item.Value=="1")
                            {
                                strWhere += string.Format(" AND 1=2 ");
                            }
                            else
                            {
                                // Each comma-separated city gets its own placeholder. For example,
                                // "A,B" with i at 2 produces "@2,@3", appends "A" then "B" to args
                                // and leaves i at 4. TrimEnd then drops the trailing comma.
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
                            // Keeps rows whose user id appears in UserWorker with the given
                            // WorkerType.
                            strWhere += string.Format(" AND userid in ( select id from [UserWorker] where WorkerType=@{0})", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "recentday":
                            // The value has the form "days|limit". For "7|3", a row stays only if
                            // its user is the businessid on fewer than 3 orders created less than
                            // 7 days ago. Two placeholders are used, so i advances by 2. A value
                            // without '|' makes days[1] throw IndexOutOfRangeException.
                            string[] days = item.Value.Split('|');
                            strWhere += string.Format(" AND (select count(1) from [order] where businessid=userId and DATEDIFF(DAY,createtime,getdate())<@{0} )<@{1}", i, i + 1);
                            i += 2;
                            args.Add(days[0]);
                            args.Add(days[1]);
                            break;
                        case "cbvip":
                            // Keeps users who have exactly one row in this table. This case takes
                            // no parameter, so i and args are left unchanged.
                            strWhere += string.Format("  AND userid IN (SELECT userid FROM workerVIPSettingCorrelation group by userid HAVING  COUNT(*) =1) ");
                            break;
                        default:
                            // Any other key is put into the SQL text as a column name, so it must
                            // consist only of word characters, dots and square brackets. Its value
                            // is bound as a parameter for a contains-style LIKE. Keys with an
                            // empty value are skipped entirely.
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


            // A null or blank orderby comes back unchanged, and appending null to a string adds
            // nothing, so the query then has no sort clause.
            strWhere += OrderByClause(orderby);

            return DbHelper.CurrentDb.Page<Content.Model.WorkerVIPSettingCorrelation>(pageIndex, pageSize, strWhere, args.ToArray());

        }

        /// <summary>
        /// Passes an ORDER BY clause through only if it lists plain column names, each optionally
        /// followed by ASC or DESC; otherwise it throws ArgumentException. The check matters
        /// because the clause is joined to the SQL as text.
        /// </summary>
        private static string OrderByClause(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
            {
                return orderby;
            }
            // For example, "order by createTime desc, id" matches. "ORDER BY len(id)" fails
            // because of the parentheses, and "createTime DESC" fails because ORDER BY is missing.
            if (!Regex.IsMatch(orderby, @"^\s*ORDER\s+BY\s+[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("Invalid sort expression.", "orderby");
            }
            return orderby;
        }
        public Page<WorkerVIPSettingCorrelation> PageNoOrder(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // Every result starts limited to rows whose endtime is still ahead, and excludes users
            // who are the businessid of any order with ordertypes 3.
            string strWhere = " WHERE endtime>getdate() and  userid not in(select businessid from [order] where businessid is not null and ordertypes=3)  ";
            List<object> args = new List<object>();
            if (query.Count > 0)
            {
                int i = 0;

                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {

                        case "joinorder":
                            // A joinorder of "0" excludes users found as businessid in
                            // snapordertbl, and "1" keeps only those users. Any other value adds
                            // nothing and uses no placeholder.
                            if (item.Value == "0")
                            {
                                strWhere += string.Format(" AND userid not in(select businessid from [snapordertbl])");
                            }
                            else if (item.Value == "1")
                            {
                                strWhere += string.Format(" AND userid  in(select businessid from [snapordertbl]) ");

                            }
                            break;
                        case "star":
                            // Unlike Page, "star" and "end" bound endTime here rather than
                            // createTime.
                            strWhere += string.Format(" AND endTime>=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "end":
                            strWhere += string.Format(" AND endTime<=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "userids":
                            strWhere += string.Format(" AND userId in ( select userid from WorkerPoint where city like '%'+@{0}+'%') ", i);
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

                                strWhere += string.Format(" AND userId in (SELECT  userid from WorkerPoint where city  in ({0})) ", scitys.TrimEnd(','));
                            }
                            

                            break;
                        case "workertype":
                            strWhere += string.Format(" AND userid in ( select id from [UserWorker] where WorkerType=@{0})", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "recentday":
                            string[] days = item.Value.Split('|');
                            strWhere += string.Format(" AND (select count(1) from [order] where businessid=userId and DATEDIFF(DAY,createtime,getdate())<@{0} )<@{1}", i, i + 1);
                            i += 2;
                            args.Add(days[0]);
                            args.Add(days[1]);
                            break;
                        case "cbvip":
                            strWhere += string.Format("  AND userid IN (SELECT userid FROM workerVIPSettingCorrelation group by userid HAVING  COUNT(*) =1) ");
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


            strWhere += OrderByClause(orderby);

            // Writes the final filter text to the log before the query runs. The bound values are
            // not included.
            WxPayAPI.Log.Info(strWhere, "", "");

            return DbHelper.CurrentDb.Page<WorkerVIPSettingCorrelation>(pageIndex, pageSize, strWhere, args.ToArray());



        }
        public List<Content.Model.WorkerVIPSettingCorrelation> GetVIPSettingByUserId(string userId)
        {
            // Returns every row for the user, newest createTime first, or an empty list when there
            // are none.
            string strSql = "SELECT * FROM WorkerVIPSettingCorrelation WHERE userId =@0 ORDER BY createTime DESC";
            return Query(strSql, userId).ToList();
        }

        public Content.Model.WorkerVIPSettingCorrelation GetTopOneVIPSettingByUserId(string userId)
        {
            string strSql = "SELECT TOP 1 * FROM WorkerVIPSettingCorrelation WHERE userId =@0 ORDER BY createTime DESC ";
            // Returns the newest row for the user, or the FirstOrDefault result when the user has
            // none.
            return FirstOrDefault(strSql, userId);

        }

        /// <summary>
        /// Sums servicedays over every row of the worker, but only when GetTopOneVIPSettingByUserId
        /// finds at least one row; otherwise it returns zero. The lookup goes through a new
        /// instance of this service.
        /// </summary>
        public decimal WorkerDayCount(string workerId)
        {
            Content.Model.WorkerVIPSettingCorrelation s1 = new WorkerVIPSettingCorrelationService().GetTopOneVIPSettingByUserId(workerId);
            

            string strSql = "select sum(servicedays) from  WorkerVIPSettingCorrelation WHERE userid =@0 ";
            // These constructor arguments give a value of zero with scale 1, which prints as 0.0.
            decimal result = new decimal(0, 0, 0, false, 1);
            if (s1==null)
            {
                return result;
            }
            else
            {
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(strSql, workerId);
            }

        }

       
        public Content.Model.WorkerVIPSettingCorrelation GetHundredVIPSettingByUserId(Guid userId)
        {
            // Returns the newest row for the user whose serviceDays is exactly 100.
            string strSql = "SELECT TOP 1 * FROM WorkerVIPSettingCorrelation WHERE userId=@0 and serviceDays=100 ORDER BY createTime DESC ";
            return FirstOrDefault(strSql, userId);
        }
        public Content.Model.WorkerVIPSettingCorrelation GetVIPSettingByActivity(Guid userId)
        {
            // Restricts the match to one of three fixed setting ids and to rows created after a
            // fixed timestamp, then returns the newest match.
            string strSql = "SELECT TOP 1 * FROM WorkerVIPSettingCorrelation WHERE userId=@0 "+
                "and (UserVIPGroupSettingid='9139C42F-B8B4-4876-9DC5-113B1E703442' or UserVIPGroupSettingid='2CC5513A-C689-4A25-8EC6-4F9E47462C75' or UserVIPGroupSettingid='E6A796FB-D3B6-4248-803F-8879CD0EFCF4') "+
                "and createTime>'2024-01-15 10:01:22.810'  ORDER BY createTime DESC ";
            return FirstOrDefault(strSql, userId);
        }
        public List<Content.Model.WorkerVIPSettingCorrelation> GetWorkerVIPSettingStatusReset()
        {
            // Combines two sets: rows of users flagged isVIPUser whose endTime has passed, and
            // every row of users who have more than one row. UNION ALL keeps duplicates, so a row
            // that fits both sets is returned twice.
            string strSql = "SELECT UC.* FROM [WorkerVIPSettingCorrelation] AS UC " +
                "INNER JOIN [UserWorker] AS U ON UC.userId =U.id " +
                "AND U.isVIPUser =1 " +
                "AND UC.endTime <=GETDATE() " +
                "UNION ALL" +
                "(SELECT * FROM [WorkerVIPSettingCorrelation] " +
                "WHERE userId IN (SELECT userId FROM [WorkerVIPSettingCorrelation] GROUP BY userId HAVING COUNT(*)>1))";
            return Query(strSql).ToList();
        }
    }

    
}

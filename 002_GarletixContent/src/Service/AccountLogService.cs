/*
 * Reads, writes and totals rows of the AccountLog table, using the inherited
 * ServiceBase<AccountLog> helpers for single-table work and DbHelper.CurrentDb for paging and
 * scalar sums. The filtered methods share one pattern. They walk a Dictionary of named conditions
 * in enumeration order, and each recognised key appends an AND clause holding a positional
 * placeholder @i while its value goes onto a parameter list, so placeholder number and list
 * position stay matched. The per-user totals run fixed SUM queries keyed by userId, usertype and a
 * set of type codes, some limited to a time window taken from SQL Server's clock or from
 * DateTime.Today. Every decimal-returning method catches any exception and returns 0, so callers
 * see a failed query and a real zero total the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Holds no state of its own. Each call builds its SQL from its arguments and runs it at once.
    /// </summary>
    public class AccountLogService : ServiceBase<AccountLog>
    {

        /// <summary>
        /// Passes the model straight to the inherited Insert, with no checks here.
        /// </summary>
        public void Add(AccountLog model)
        {
            base.Insert(model);
        }

        /// <summary>
        /// Passes the model straight to the inherited Update, with no checks here.
        /// </summary>
        public void Modify(AccountLog model)
        {
            base.Update(model);
        }

        /// <summary>
        /// The argument is placed directly after SET. Despite its name, it must carry the column
        /// assignments, plus any WHERE clause the caller wants to limit which rows change.
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format("update [AccountLog] set {0}", strWhere);
            // The result is true only when Execute reports a count above zero.
            int n = Execute(sql);
            return n > 0;
        }

        public bool Remove(string id)
        {
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Builds a paged query from the condition dictionary. Keys are matched case-insensitively
        /// through ToLower, so "Star" and "star" hit the same branch. If both are present, each
        /// adds its own clause.
        /// </summary>
        public Page<AccountLog> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starting from " WHERE 1=1 " lets every later clause begin with AND, whichever
            // conditions are present.
            string where = " WHERE 1=1 ";
            List<object> ps = new List<object>();
            // A null dictionary throws a NullReferenceException here. An empty one leaves the
            // filter as "WHERE 1=1".
            if (conditions.Count > 0)
            {
                // i is the next free placeholder number. Every branch that adds a value to ps
                // raises i by exactly one per value, so @i always names ps[i]. For example,
                // conditions star, end, key give @0, @1, @2 and ps = [star, end, key].
                int i = 0;
                foreach (KeyValuePair<string, string> kv in conditions)
                {
                    switch (kv.Key.ToLower())
                    {
                        // "star" and "end" bound createTime inclusively at both ends. The values
                        // stay strings and are converted by the database.
                        case "star":
                            where += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            ps.Add(kv.Value);
                            break;
                        case "end":
                            where += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            ps.Add(kv.Value);
                            break;
                        // The OR repeats the same placeholder for both columns, so only one value
                        // is added and i advances once.
                        case "key":
                            where += string.Format(" AND (orderNo like '%'+@{0}+'%' OR parentName like '%'+@{0}+'%')", i);
                            i++;
                            ps.Add(kv.Value);
                            break;
                        // Keeps log rows whose orderno belongs to an order whose areaName contains
                        // the value anywhere.
                        case "city":
                            where += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", i);
                            i++;
                            ps.Add(kv.Value);
                            break;
                        // "mycity" holds a comma-separated list of exact area names. The value "1"
                        // instead adds "AND 1=2", which matches no rows at all.
                        case "mycity":
                            if (kv.Value != "1")
                            {
                                // Each name gets its own placeholder. For example, "A,B" with i =
                                // 2 builds "@2,@3", adds A and B to ps, and leaves i at 4. The
                                // subquery reads at most 10000 order numbers.
                                string[] StrArr = kv.Value.Split(',');
                                string area = "";
                                foreach (var item in StrArr)
                                {
                                    area += "@" + i + ",";
                                    i++;
                                    ps.Add(item);
                                }
                                where += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", area.TrimEnd(','));
                            }
                            else
                            {
                                where += string.Format(" AND 1=2 ");
                            }
                            break;
                        // Any other key with a non-empty value becomes a substring LIKE on the
                        // column named by the key itself. Empty values are skipped without using a
                        // placeholder.
                        default:
                            if (!string.IsNullOrEmpty(kv.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", kv.Key, i);
                                i++;
                                ps.Add(kv.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            // orderby was appended raw after the filters, so it must be a complete ORDER BY clause
            // or empty. The int.Parse(x.ToString()) calls hand back the same page index and size.
            return DbHelper.CurrentDb.Page<AccountLog>(int.Parse(pageIndex.ToString()), int.Parse(pageSize.ToString()), where, ps.ToArray());
        }
        /// <summary>
        /// Splices count, where and orderBy straight into the text. For example, count 5 with empty
        /// where and orderBy gives "select top 5 * from [AccountLog] where  1=1  order by  id desc
        /// ".
        /// </summary>
        public List<AccountLog> GetTopList(int count,string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [AccountLog] where {1} order by {2}", count, where, orderBy);
            return Query<AccountLog>(sql).ToList();
        }
        /// <summary>
        /// 查询用户余额日志
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<AccountLog> GetUserLog(string userId)
        {
            // Binds the raw userId string to @0 and sets no sort order, so the row order is
            // whatever the database returns.
            string where = "WHERE userId=@0 ";
            List<AccountLog> res = Query<AccountLog>(where, userId).ToList();
            return res;
        }

        /// <summary>
        /// Takes no arguments. It returns every row whose fromUser equals the fixed literal, for
        /// all users.
        /// </summary>
        public List<AccountLog> GetUserGainMoneyLog()
        {
            string where = "WHERE fromUser='视频红包'";
            List<AccountLog> res = Query<AccountLog>(where).ToList();
            return res;
        }

        /// <summary>
        /// 查询用户余额日志
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<AccountLog> GetAccountLog(string userId, string star, string end, int userType)  //查询余额明细界面
        {
            // Unlike GetUserLog, this passes userId through ToGuid before binding. star and end
            // are inclusive, and usertype comes from the caller. The ORDER BY sits inside the
            // fragment, so the newest rows come first.
            string where = "WHERE userId = @0 and createTime>=@1 and createTime<=@2 and usertype=@3  order by createTime desc";
            List<AccountLog> res = Query<AccountLog>(where, userId.ToGuid(), star, end, userType).ToList();
            return res;
        }

        /// <summary>
        /// 查询用户余额日志
        /// </summary>
        /// <param name="orderno"></param>
        /// <returns></returns>
        public AccountLog GetAccountLogByOrderno(string orderno)
        {
            // Returns the newest row for the order with giveby 1 and type 1, or null when
            // FirstOrDefault finds none.
            string where = "WHERE orderno=@0 and  giveby=1 and type=1  order by createTime desc";
            AccountLog res = FirstOrDefault(where, orderno);
            return res;
        }
        public AccountLog GetInfoFeeAccountLog(string userId,string driverId)
        {
            // driverId is matched against the remark column, not a driver column. The newest
            // matching usertype 1, type 10 row is returned, or null.
            string where = "WHERE userId = @0 and remark=@1 and usertype=1 and type=10  order by createTime desc";
            AccountLog res = FirstOrDefault(where, userId.ToGuid(), driverId);
            return res;
        }

        /// <summary>
        /// 查询所有日志
        /// </summary>
        /// <param name="star"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<AccountLog> GetAccountLog(string star, string end)  
        {
            // The same inclusive createTime range as the user overload, with no user filter, so it
            // returns rows for every user, newest first.
            string where = "WHERE createTime>=@0 and createTime<=@1  order by createTime desc";
            List<AccountLog> res = Query<AccountLog>(where, star, end).ToList();
            return res;
        }


        /// <summary>
        /// 查询用户余额日志
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<AccountLog> GetParentLog(string userId, string star, string end)  //查询用户下级人员充值记录
        {
            // Here Query receives a full SELECT rather than a WHERE fragment. The inner join keeps
            // only logs whose userId exists in UserBusiness. The given id is bound to t1.parentId,
            // so the rows belong to users whose parent is that id.
            string where = "SELECT t1.* FROM dbo.AccountLog t1 INNER JOIN dbo.[UserBusiness] t2 ON  t1.userId = t2.id ";
            where += " WHERE t1.parentId = @0 and t1.usertype=2 and t1.createTime>=@1 and t1.createTime<=@2 order by t1.createTime desc";
            List<AccountLog> res = Query<AccountLog>(where, userId, star, end).ToList();
            return res;
        }
        /// <summary>
        /// 查询配送员下级人员充值记录
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="star"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<AccountLog> GetWorkerParentLog(string userId, string star, string end)  //查询用户下级人员充值记录
        {
            // Mirrors GetParentLog, but joins UserWorker and keeps usertype 3 rows.
            string where = "SELECT t1.* FROM dbo.AccountLog t1 INNER JOIN dbo.[UserWorker] t2 ON  t1.userId = t2.id ";
            where += " WHERE t1.parentId = @0 and t1.usertype=3 and t1.createTime>=@1 and t1.createTime<=@2 order by t1.createTime desc";
            List<AccountLog> res = Query<AccountLog>(where, userId, star, end).ToList();
            return res;
        }

        /// <summary>
        /// Sums brokerage over the same condition keys that Page understands, plus "cartype". A
        /// userType of -1, the default, adds no usertype filter. Any other value is formatted into
        /// the SQL as a number.
        /// </summary>
        public decimal GetTotalBrokeage(Dictionary<string, string> conditions, int userType = -1)
        {
            try
            {
                string sql = "SELECT SUM(brokerage) FROM [AccountLog] WHERE 1=1";
                if (userType != -1)
                {
                    sql += string.Format(" AND usertype={0}", userType);
                }
                List<object> ps = new List<object>();
                if (conditions.Count > 0)
                {
                    int i = 0;
                    foreach (KeyValuePair<string, string> kv in conditions)
                    {
                        switch (kv.Key.ToLower())
                        {
                            case "star":
                                sql += string.Format(" AND createTime>=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "end":
                                sql += string.Format(" AND createTime<=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            // "key" and "name" add only a no-op "AND 1=1" and use no parameter, so
                            // i does not move. The format argument has no placeholder to fill.
                            case "key":
                                sql += string.Format(" AND 1=1 ", i);
                                break;
                            case "name":
                                sql += string.Format(" AND 1=1 ", i);
                                break;
                            // Keeps rows whose userId belongs to a UserBusiness record with the
                            // given cartype.
                            case "cartype":
                                sql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE  cartype=@{0}) ", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "city":
                                sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "mycity":
                                if (kv.Value != "1")
                                {
                                    string[] StrArr = kv.Value.Split(',');
                                    string area = "";
                                    foreach (var item in StrArr)
                                    {
                                        area += "@" + i + ",";
                                        i++;
                                        ps.Add(item);
                                    }
                                    sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", area.TrimEnd(','));
                                }
                                else
                                {
                                    sql += string.Format(" AND 1=2 ");
                                }
                                break;
                            default:
                                if (!string.IsNullOrEmpty(kv.Value))
                                {
                                    sql += string.Format(" AND {0} like '%'+@{1}+'%' ", kv.Key, i);
                                    i++;
                                    ps.Add(kv.Value);
                                }
                                break;
                        }
                    }
                }
                // On any exception, including one from the filter text, the catch below returns 0M
                // instead of letting it propagate.
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, ps.ToArray());
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// Uses the same filter keys and userType rule as GetTotalBrokeage, but sums amount over
        /// type 3 rows only.
        /// </summary>
        public decimal GetTotalWithdraw(Dictionary<string, string> conditions, int userType = -1)
        {
            try
            {
                string sql = "SELECT SUM(amount) FROM [AccountLog] where type=3 ";
                List<object> ps = new List<object>();
                if (userType != -1)
                {
                    sql += string.Format(" AND usertype={0}", userType);
                }
                if (conditions.Count > 0)
                {
                    int i = 0;
                    foreach (KeyValuePair<string, string> kv in conditions)
                    {
                        switch (kv.Key.ToLower())
                        {
                            case "star":
                                sql += string.Format(" AND createTime>=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "end":
                                sql += string.Format(" AND createTime<=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "key":
                                sql += string.Format(" AND 1=1 ", i);
                                break;
                            case "name":
                                sql += string.Format(" AND 1=1 ", i);
                                break;
                            case "cartype":
                                sql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE  cartype=@{0}) ", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "city":
                                sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "mycity":
                                if (kv.Value != "1")
                                {
                                    string[] StrArr = kv.Value.Split(',');
                                    string area = "";
                                    foreach (var item in StrArr)
                                    {
                                        area += "@" + i + ",";
                                        i++;
                                        ps.Add(item);
                                    }
                                    sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", area.TrimEnd(','));
                                }
                                else
                                {
                                    sql += string.Format(" AND 1=2 ");
                                }
                                break;
                            default:
                                if (!string.IsNullOrEmpty(kv.Value))
                                {
                                    sql += string.Format(" AND {0} like '%'+@{1}+'%' ", kv.Key, i);
                                    i++;
                                    ps.Add(kv.Value);
                                }
                                break;
                        }
                    }
                }
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, ps.ToArray());
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// First builds a SELECT of AccountLog order numbers for type 1 rows with the usual
        /// filters. It then wraps that as a subquery and sums discountAmount from the order table
        /// instead of AccountLog.
        /// </summary>
        public decimal GetTotalDiscountAmount(Dictionary<string, string> conditions)
        {
            try
            {
                string sql = "SELECT orderno FROM [AccountLog] where type=1 ";
                List<object> ps = new List<object>();
                if (conditions.Count > 0)
                {
                    int i = 0;
                    foreach (KeyValuePair<string, string> kv in conditions)
                    {
                        switch (kv.Key.ToLower())
                        {
                            case "star":
                                sql += string.Format(" AND createTime>=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "end":
                                sql += string.Format(" AND createTime<=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "key":
                                sql += string.Format(" AND 1=1 ", i);
                                break;
                            case "name":
                                sql += string.Format(" AND 1=1 ", i);
                                break;
                            case "cartype":
                                sql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE cartype=@{0}) ", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "city":
                                sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "mycity":
                                if (kv.Value != "1")
                                {
                                    string[] StrArr = kv.Value.Split(',');
                                    string area = "";
                                    foreach (var item in StrArr)
                                    {
                                        area += "@" + i + ",";
                                        i++;
                                        ps.Add(item);
                                    }
                                    sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", area.TrimEnd(','));
                                }
                                else
                                {
                                    sql += string.Format(" AND 1=2 ");
                                }
                                break;
                            default:
                                if (!string.IsNullOrEmpty(kv.Value))
                                {
                                    sql += string.Format(" AND {0} like '%'+@{1}+'%' ", kv.Key, i);
                                    i++;
                                    ps.Add(kv.Value);
                                }
                                break;
                        }
                    }
                }
                // The wrapper adds no placeholders, so the @i numbers in the inner query still
                // match ps. For example, with only "star": select sum(discountAmount) from [order]
                // where orderNo in (SELECT orderno FROM [AccountLog] where type=1  AND
                // createTime>=@0).
                sql = "select sum(discountAmount) from [order] where orderNo in (" + sql + ")";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, ps.ToArray());
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// Sums amount for giveby 1 rows, with a narrower key set than the other totals. It has no
        /// default branch, so "name", "cartype" and any unknown key are ignored and add no
        /// parameter.
        /// </summary>
        public decimal GetDriverAmount(Dictionary<string, string> conditions)
        {
            try
            {
                string sql = "SELECT sum(amount) FROM [AccountLog] where giveby=1 ";
                List<object> ps = new List<object>();
                if (conditions.Count > 0)
                {
                    int i = 0;
                    foreach (KeyValuePair<string, string> kv in conditions)
                    {
                        switch (kv.Key.ToLower())
                        {
                            // Here "key" is an exact match on parentname after trimming the value,
                            // not the substring OR used by Page.
                            case "key":
                                sql += string.Format(" AND parentname =@{0}", i);
                                i++;
                                ps.Add(kv.Value.Trim());
                                break;
                            case "star":
                                sql += string.Format(" AND createTime>=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "end":
                                // Unlike every other method here, "end" is exclusive (createTime <
                                // end).
                                sql += string.Format(" AND createTime<@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "city":
                                sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "mycity":
                                if (kv.Value != "1")
                                {
                                    string[] StrArr = kv.Value.Split(',');
                                    string area = "";
                                    foreach (var item in StrArr)
                                    {
                                        area += "@" + i + ",";
                                        i++;
                                        ps.Add(item);
                                    }
                                    sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", area.TrimEnd(','));
                                }
                                else
                                {
                                    sql += string.Format(" AND 1=2 ");
                                }
                                break;
                        }
                    }
                }
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, ps.ToArray());
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }
        /// <summary>
        /// Only userType 2 or 3 adds a usertype filter. Any other value, including the default -3
        /// and -1, sums across all user types. The base query leaves out type 3 rows and needs
        /// giveby 1.
        /// </summary>
        public decimal GetTotalAmount(Dictionary<string, string> conditions, int userType = -3)
        {
            try
            {
                string sql = "SELECT SUM(amount) FROM [AccountLog] where type!=3 and giveby=1";
                if (userType != -1)
                {
                    if (userType == 2)   //司机提成
                    {
                        sql += " AND usertype=2 ";
                    }
                    else if (userType == 3) //配送员提成
                    {
                        sql += " AND usertype=3 ";
                    }
                }
                List<object> ps = new List<object>();
                if (conditions.Count > 0)
                {
                    int i = 0;
                    foreach (KeyValuePair<string, string> kv in conditions)
                    {
                        switch (kv.Key.ToLower())
                        {
                            case "star":
                                sql += string.Format(" AND createTime>=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "end":
                                sql += string.Format(" AND createTime<=@{0}", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "key":
                                sql += string.Format(" AND 1=1 ", i);
                                break;
                            case "name":
                                sql += string.Format(" AND 1=1 ", i);
                                break;
                            case "city":
                                sql += string.Format(" AND orderno  in (SELECT orderno FROM [order] WHERE areaName like '%'+@{0}+'%') ", i);
                                i++;
                                ps.Add(kv.Value);
                                break;
                            case "mycity":
                                if (kv.Value != "1")
                                {
                                    string[] StrArr = kv.Value.Split(',');
                                    string area = "";
                                    foreach (var item in StrArr)
                                    {
                                        area += "@" + i + ",";
                                        i++;
                                        ps.Add(item);
                                    }
                                    sql += string.Format(" AND orderno in (SELECT top 10000 orderno FROM [order] WHERE areaName  in ({0})) ", area.TrimEnd(','));
                                }
                                else
                                {
                                    sql += string.Format(" AND 1=2 ");
                                }
                                break;
                            // Unknown keys with values fall through to a substring LIKE on the
                            // named column, as in Page.
                            default:
                                if (!string.IsNullOrEmpty(kv.Value))
                                {
                                    sql += string.Format(" AND {0} like '%'+@{1}+'%' ", kv.Key, i);
                                    i++;
                                    ps.Add(kv.Value);
                                }
                                break;

                        }
                    }
                }
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, ps.ToArray());
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// 用户可提现金额
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetDriverCanGetWithdrawAmount(String userid)
        {
            try
            {
                // The lower bound is computed in SQL Server. DATEDIFF(wk, 0, d) counts Sunday
                // boundaries since 1900-01-01, a Monday. Adding that many weeks to day 6
                // (1900-01-07, a Sunday) gives the first Sunday after d. With d = today minus 7
                // days, that is the latest Sunday on or before today. For example, on a Wednesday
                // the window starts at the previous Sunday's midnight. Style 121 cut to 10
                // characters keeps just the date.
                string sql = "SELECT SUM(amount) totalBalance FROM [AccountLog] WHERE userId=@0 AND usertype=2  " +
                    "AND type IN(1, 4, 5, 6, 7, 8) AND createTime >= CONVERT(nvarchar(10), DATEADD(wk, DATEDIFF(wk, 0, DATEADD(dd, -7, getdate())), 6), 121) ";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        public decimal GetWorkerCanGetWithdrawAmount(String userid)
        {
            try
            {
                // Same Sunday-based window and type list as the method above, for usertype 3 rows.
                string sql = "SELECT SUM(amount) totalBalance FROM [AccountLog] WHERE userId=@0 AND usertype=3  " +
    "AND type IN(1, 4, 5, 6, 7, 8) AND createTime >= CONVERT(nvarchar(10), DATEADD(wk, DATEDIFF(wk, 0, DATEADD(dd, -7, getdate())), 6), 121) ";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// 配送员冻结金额：24小时
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetWorkerBlockWithdrawAmount(String userid)
        {
            try
            {
                // Sums usertype 3 rows with the listed types created within the 24 hours before
                // the database server's current time.
                string sql = "SELECT SUM(amount) totalBalance FROM [AccountLog] WHERE userId=@0 AND usertype=3  " +
                    "AND type IN(1, 4, 5, 6, 7, 8) AND createTime>=DATEADD(HOUR,-24,GETDATE())";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }
        /// <summary>
        /// 司机冻结金额：24小时
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetDriverBlockWithdrawAmount(String userid)
        {
            try
            {
                // Same rolling 24-hour window, for usertype 2 rows.
                string sql = "SELECT SUM(amount) totalBalance FROM [AccountLog] WHERE userId=@0 AND usertype=2  " +
                    "AND type IN(1, 4, 5, 6, 7, 8) AND createTime>=DATEADD(HOUR,-24,GETDATE())";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// 司机当日大额金额
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetDriverTotalDysAmount(String userid)
        {
            try
            {
                // @0 appears twice, as the log's userId and as the order's businessid, so the
                // single userid argument feeds both. Only orders with ordertypes below 3, ispay 1
                // and paidcheck not 1 count.
                string sql = "SELECT SUM(amount) totalBalance FROM [AccountLog] WHERE userId=@0 AND usertype=2  " +
                     "AND type IN(1, 4, 5, 6, 7, 8) AND orderno in(select orderno from [order] where businessid=@0 and ordertypes<3 and ispay=1 and paidcheck!=1)";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }


        /// <summary>
        /// 用户当天金额明细
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetUserByDayTotalAmount(String userid)
        {
            try
            {
                // The lower bound is midnight of the application machine's local date, spliced in
                // as a yyyy-MM-dd literal. The SQL has no upper bound, so future-dated rows would
                // also count. This differs from the getdate() methods, which use the database
                // server's clock.
                string startDate = DateTime.Today.ToString("yyyy-MM-dd");
                string queryEndDate = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
                string sql = "SELECT SUM(amount) FROM [AccountLog] WHERE userId=@0 AND usertype=2  AND type =1 AND createTime >= '" + startDate + "'";

                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// 用户当月金额明细
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetUserByMonthTotalAmount(String userid)
        {
            try
            {
                // The window runs from midnight 30 days before today to midnight tomorrow, both
                // inclusive. Run on any day, it covers the past 30 whole days plus today.
                string startDate = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
                string queryEndDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
                string sql = "SELECT SUM(amount) FROM [AccountLog] WHERE userId=@0 AND usertype=2  AND type =1 AND createTime >= '" + startDate + "' AND createTime <= '" + queryEndDate + "'";

                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// 用户当天金额明细
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetWorkerByDayTotalAmount(String userid)
        {
            try
            {
                string startDate = DateTime.Today.ToString("yyyy-MM-dd");
                string queryEndDate = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
                // Same as GetUserByDayTotalAmount, but for usertype 3 rows.
                string sql = "SELECT SUM(amount) FROM [AccountLog] WHERE userId=@0 AND usertype=3  AND type =1 AND createTime >= '" + startDate + "'";

                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// 用户当月金额明细
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetDriverByMonthTotalAmount(String userid)
        {
            try
            {
                string startDate = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
                string queryEndDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
                // Builds the same query as GetUserByMonthTotalAmount: usertype 2, type 1, and the
                // 30-day window ending at tomorrow's midnight.
                string sql = "SELECT SUM(amount) FROM [AccountLog] WHERE userId=@0 AND  usertype=2 AND type=1 AND createTime >= '" + startDate + "' AND createTime <= '" + queryEndDate + "'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// 用户当月金额明细
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetWorkerByMonthTotalAmount(String userid)
        {
            try
            {
                string startDate = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
                string queryEndDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
                // Same 30-day window, for usertype 3 rows.
                string sql = "SELECT SUM(amount) FROM [AccountLog] WHERE userId=@0 AND  usertype=3 AND type=1 AND createTime >= '" + startDate + "' AND createTime <= '" + queryEndDate + "'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }

        /// <summary>
        /// 用户总金额
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetUserTotalAmount(String userid, int usertype)
        {
            try
            {
                string queryEndDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
                // orderNo != '' drops rows with an empty order number, and NULL order numbers also
                // fail the comparison. The upper bound of tomorrow's midnight lets all of today
                // through. usertype is bound as @1.
                string sql = "SELECT SUM(amount) FROM [AccountLog] WHERE userId=@0 AND orderNo !='' AND type =1 and usertype=@1 AND createTime <= '" + queryEndDate + "'";

                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid, usertype);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }
        /// <summary>
        /// 配送员可提现金额
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public decimal GetWorkerTotalAmount(String userid)
        {
            try
            {
                // No time window. The type list here leaves out 5, which the window-limited
                // methods above include.
                string sql = "SELECT SUM(amount) totalBalance FROM [AccountLog] WHERE userId=@0 AND usertype=3  " +
     "AND type IN(1, 4, 6, 7, 8) ";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }
        public decimal GetDriverTotalAmount(String userid)
        {
            try
            {
                // Same all-time sum and type list as GetWorkerTotalAmount, for usertype 2 rows.
                string sql = "SELECT SUM(amount) totalBalance FROM [AccountLog] WHERE userId=@0 AND usertype=2  " +
     "AND type IN(1, 4, 6, 7, 8) ";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }
        /// <summary>
        /// 用户余额明细分页
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<AccountLog> GetBalanceDetailList(string userId, int pageIndex, int pageSize)
        {
            // base.Page gets a fragment that already holds its ORDER BY. Only usertype 1 rows for
            // the given user are paged, newest first.
            string sql = " where (userId=@0) and usertype=1 order by createTime desc";
            Page<AccountLog> users = base.Page(pageIndex, pageSize, sql, userId);
            return users;
        }
        public decimal GetWithdrawnAmount(string userId)
        {
            try
            {
                // Sums every giveby 1 row for the user, with no type, usertype or date filter.
                string sql = "SELECT SUM(amount) totalBalance FROM [AccountLog] WHERE userId=@0 AND giveby = 1";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userId);
            }
            catch (Exception ex)
            {
                return 0M;
            }
        }
    }
}

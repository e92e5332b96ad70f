/*
 * Queries and updates the LargeOrder table through ServiceBase<LargeOrder>, mostly by building SQL
 * text from a dictionary of filter keys. Page drives the paged order list, while
 * LargeOrderDiscountDataPage and GetFinishedOrCancelLargeOrderCount return rows holding shipperId
 * (plus carType in the first). The remaining methods are single-row, top-N and date-range lookups.
 * Each filter builder keeps a running index i in step with the args list, so positional @i
 * placeholders line up with their values, while some branches paste caller text directly into the
 * SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 线上B端线下C端订单订单tbl
    /// </summary>
    public class LargeOrderService : ServiceBase<Model.LargeOrder>
    {
        public void Add(Model.LargeOrder model)
        {
            Insert(model);

        }

        public void Modify(Model.LargeOrder model)
        {

            Update(model);
        }

        /// <summary>
        /// 修改列队
        /// </summary>
        /// <param name="strWhere">where条件-不带where</param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // Everything after SET comes from the caller, so the string holds both the assignments
            // and any WHERE clause. True means at least one row changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = string.Format("update [LargeOrder] set {0}", strWhere);
            var count = Execute(sql);
            return count > 0;
        }

        public bool Remove(string id)
        {
            // Exceptions are caught and turned into false, and true does not confirm that a
            // matching row existed.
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

        public Page<Model.LargeOrder> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string LargeOrderby)
        {
            // Keys are compared in lower case, and an empty dictionary gives an unfiltered page.
            // LargeOrderby is appended verbatim after the filters, so it must contain ORDER BY
            // itself.
            var where = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        // One keyword is searched in shipperTel, OrderNo and areaName through the
                        // named parameter @Kwd, taken from an anonymous object. The value is used
                        // with LIKE without added wildcards, so the caller supplies any % signs.
                        case "shippertel":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND ((shipperTel like @Kwd) OR (OrderNo like @Kwd)OR (areaName like @Kwd)) ", condition.Value);
                                // The anonymous object still occupies a slot in args, so i is
                                // raised to keep later positional @i placeholders pointing at the
                                // right value.
                                i += 1;
                                args.Add(new { Kwd = condition.Value });
                            }
                            break;
                        case "orderno":
                            // The key, as written by the caller, is the column compared with LIKE
                            // against @Kwd.
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0} like @Kwd ", condition.Key, i);
                                i += 1;
                                args.Add(new { Kwd = condition.Value });
                            }
                            break;
                        case "city":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND areaName like @Kwd ", condition.Value);
                                i += 1;
                                args.Add(new { Kwd = condition.Value });
                            }
                            break;
                        case "star":
                            // The value has the form column,value: "createTime,X" adds " AND
                            // createTime>=@n" with X as the argument. A value without a comma adds
                            // nothing, and any parts after the second are ignored.
                            var star = condition.Value.Split(',');
                            if (star.Length > 1)
                            {
                                where += string.Format(" AND {0}>=@{1}", star[0], i);
                                i += 1;
                                args.Add(star[1]);
                            }
                            break;
                        case "end":
                            // Uses the same column,value form as star, giving an upper bound with
                            // <=.
                            var end = condition.Value.Split(',');
                            if (end.Length > 1)
                            {
                                where += string.Format(" AND {0}<=@{1}", end[0], i);
                                i += 1;
                                args.Add(end[1]);
                            }
                            break;
                        case "status":
                            // Codes 9 to 12 select by cancelStatus alone (3, 2, 1, or any of 1 to
                            // 3). Any other code filters on that status and requires cancelStatus
                            // 0, so status 5 yields " AND status=5 AND cancelStatus =0".
                            int status = condition.Value.ToInt();
                            if (status == 9)
                            {
                                where += "  AND cancelStatus=3 ";//售后已处理
                            }
                            else if (status == 10)
                            {
                                where += " AND cancelStatus=2 ";//申请退单
                            }
                            else if (status == 11)
                            {
                                where += " AND cancelStatus=1 ";//自动取消
                            }
                            else if (status == 12)
                            {
                                where += "  AND  cancelStatus in(1,2,3) ";
                            }
                            else
                            {
                                where += " AND status=" + status + "" + " AND cancelStatus =0";
                            }
                            break;
                        // The value is itself a SQL condition appended after AND, and no argument
                        // is added for it.
                        case "cancellargeorder":
                            where += string.Format(" AND {0} ", condition.Value);
                            break;
                        default:
                            // Other keys become an equality test on the column named by the key,
                            // and empty values add nothing.
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", condition.Key, i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                    }
                }
            }

            where += LargeOrderby;
            return DbHelper.CurrentDb.Page<Model.LargeOrder>(pageIndex, pageSize, where, args.ToArray());
        }

        /// <summary>
        /// 查询折扣页面统计数据
        /// </summary>
        /// <param name="conditions"></param>
        /// <param name="groupby"></param>
        /// <returns></returns>
        public List<LargeOrder> LargeOrderDiscountDataPage(Dictionary<string, string> conditions, string groupby)
        {
            // Only shipperId and carType are selected, so rows come back with just those two
            // columns read.
            var where = " SELECT shipperId,carType FROM [LargeOrder] WHERE 1=1 ";
            var args = new List<object>();
            // The groupby text is appended only inside this block, so with no conditions the query
            // has no grouping at all.
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        // year compares the year part of finishTime, and month matches the yyyy-mm
                        // text that style 120 yields in its first seven characters. day keeps rows
                        // whose finishTime falls on the same calendar day as the value.
                        case "year":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND datepart(YEAR,finishTime)=@{0} ", i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                        case "month":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND CONVERT(varchar(7), finishTime, 120 ) LIKE '%'+@{0}+'%' ", i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                        case "day":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND DateDiff(dd,finishTime,@{0})=0 ", i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                        // bookType, carType and areaName are added even when their value is empty,
                        // unlike the year, month, day and default branches.
                        case "booktype":
                            where += string.Format(" AND bookType=@{0} ", i);
                            i += 1;
                            args.Add(condition.Value);
                            break;
                        // These two flags need no value. Unfinished means a status other than 8
                        // with no cancellation, and finished means status 8.
                        case "hunglargeorder"://挂起
                            where += " AND status!=8 AND cancelStatus=0 ";
                            break;
                        case "finishedlargeorder":
                            where += " AND status=8 ";//订单完成
                            break;
                        case "cancellargeorder":
                            where += " AND cancelStatus!=0 ";//订单取消
                            // Cancelled orders replace the caller's groupby, so the result has one
                            // row per shipperId and carType pair.
                            groupby = " GROUP BY shipperId,carType ";
                            break;
                        case "cartype":
                            where += string.Format(" AND carType=@{0} ", i);
                            i += 1;
                            args.Add(condition.Value);
                            break;
                        case "areaname":
                            where += string.Format(" AND areaName=@{0} ", i);
                            i += 1;
                            args.Add(condition.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", condition.Key, i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                    }
                }
                where += groupby;
            }
            return Query<Model.LargeOrder>(where, args.ToArray()).ToList();
        }


        public List<Model.LargeOrder> GetTopList(int count, string where, string LargeOrderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // count goes into TOP as written. An empty where becomes 1=1, and an empty order
            // defaults to id descending.
            LargeOrderBy = string.IsNullOrEmpty(LargeOrderBy) ? " id desc " : LargeOrderBy;

            var sql = string.Format("select top {0} * from [LargeOrder] where {1} order by {2}", count, where, LargeOrderBy);
            return Query<Model.LargeOrder>(sql).ToList();
        }

        public List<Model.LargeOrder> GetListByDate(string start, string end)
        {
            // Both bounds are inclusive and passed as strings, leaving their conversion to the
            // database.
            var sql = "select  * from [LargeOrder] where createTime>=@0 and createTime<= @1";
            return Query<Model.LargeOrder>(sql, start, end).ToList();
        }


        /// <summary>
        /// 根据订单号查询订单
        /// </summary>
        /// <param name="LargeOrderNo">大件订单号</param>
        /// <returns></returns>
        public Model.LargeOrder GetLargeOrderByLargeOrderNo(string LargeOrderNo)
        {
            return this.FirstOrDefault("where LargeOrderNo=@0", LargeOrderNo);
        }
        /// <summary>
        /// 查询订单订单完成|已取消单子。
        /// </summary>
        /// <param name="conditions">条件</param>
        /// <param name="groupby">分组条件</param>
        /// <returns></returns>
        public List<Model.LargeOrder> GetFinishedOrCancelLargeOrderCount(Dictionary<string, string> conditions, int type, string groupby)
        {
            // Only shipperId is selected, so each returned row carries just that value.
            var where = " SELECT  shipperId FROM [LargeOrder] WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                var i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "city":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND areaName like '%'+@{0}+'%' ", i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                        // Unlike in Page, star and end here take a bare value and always bound
                        // finishTime, even when the value is empty.
                        case "star":
                            var star = condition.Value;
                            where += string.Format(" AND finishTime>=@{0}", i);
                            i += 1;
                            args.Add(star);
                            break;
                        case "end":
                            var end = condition.Value;
                            where += string.Format(" AND finishTime<=@{0}", i);
                            i += 1;
                            args.Add(end);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", condition.Key, i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                    }
                }
            }

            // type 1 keeps the caller's groupby with no extra filter. Any other type limits the
            // rows to cancelled orders and forces grouping by shipperId and carType, giving one
            // row per pair.
            if (type == 1)
            {
                where += "  ";//订单完成
            }
            else
            {
                where += " AND cancelStatus!=0 ";//订单取消
                groupby = "group by shipperId,carType";
            }

            where += groupby;
            return DbHelper.CurrentDb.Query<Model.LargeOrder>(where, args.ToArray()).ToList();
        }
    }
}

/*
 * Reads and writes OrderEstimate rows on top of ServiceBase, passing either ready SQL text or
 * where clauses with positional @n parameters to its Insert, Update, Delete, Execute, Query and
 * FirstOrDefault calls. Page turns a dictionary of filter names and values into a WHERE clause
 * plus a parameter array and hands both, with the caller's ordering text, to DbHelper.CurrentDb.
 * The placeholder counter and the parameter list are kept in step so that @0 always binds to the
 * first collected value, @1 to the second, and so on.
 */
using System;
using System.Collections.Generic;
using Garletix.Content;
using Garletix.Content.Model;
using System.Linq;
using Garletix.Common;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class OrderEstimateService : ServiceBase<OrderEstimate>
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(OrderEstimate model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改，不修改关键字段，比如创建时间
        /// </summary>
        /// <param name="model"></param>
        public void Modify(OrderEstimate model)
        {
            Update(model);
        }


        /// <summary>
        /// 更新多个字段
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            // The argument is spliced after set unchanged, so it must carry the assignments and
            // any row filter itself; an empty value is replaced with 1=1.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = string.Format("update [OrderEstimate] set {0}", strWhere);
            int result = Execute(sql);
            // True only when at least one row was affected.
            return result > 0;
        }

        /// <summary>
        /// 删除多条记录
        /// </summary>
        public bool Remove(string id)
        {
            // Any exception from Delete is caught and turned into false, so true only means Delete
            // returned without throwing.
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
        /// 分页查询
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<OrderEstimate> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starting with 1=1 lets every filter below be appended with a leading AND, however
            // many come before it.
            var where = " WHERE 1=1 ";
            List<object> conditionslist = new List<object>();
            if (conditions.Count > 0)
            {
                // i is the next placeholder number and rises only when a value is added to
                // conditionslist. Example: shipperTel=A then city=B produce @0 bound to A and @1
                // bound to B.
                int i = 0;
                foreach (var item in conditions)
                {
                    // Only the branch choice uses the lower-cased key; the orderNo and default
                    // branches write item.Key itself into the SQL as the column name.
                    var key = item.Key.ToLower();
                    switch (key)
                    {
                        case "shippertel":
                            // One value is matched against both shipperTel and orderNo through the
                            // same placeholder, and no % is added, so the caller supplies any
                            // wildcards.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND ((shipperTel like @{0})OR (orderNo like @{0})) ", i);
                                i++;
                                conditionslist.Add(item.Value);
                            }
                            break;
                        case "orderno":
                            // The value is wrapped in % on both sides for a contains match.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                conditionslist.Add(item.Value);
                            }
                            break;
                        case "city":
                            // The city key filters on the areaName column.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND areaName like '%'+@{0}+'%' ", i);
                                i++;
                                conditionslist.Add(item.Value);
                            }
                            break;
                        case "star":
                            // The value must be "column,value". For example "amount,5" adds AND
                            // amount>=@i bound to "5". A value without a comma adds nothing, and
                            // parts after the second are ignored.
                            string[] arrStart = item.Value.Split(',');
                            if (arrStart.Length > 1)
                            {
                                where += string.Format(" AND {0}>=@{1}", arrStart[0], i);
                                i++;
                                conditionslist.Add(arrStart[1]);
                            }
                            break;
                        case "end":
                            // Same "column,value" form as star, giving an inclusive upper bound
                            // with <=.
                            string[] arrEnd = item.Value.Split(',');
                            if (arrEnd.Length > 1)
                            {
                                where += string.Format(" AND {0}<=@{1}", arrEnd[0], i);
                                i++;
                                conditionslist.Add(arrEnd[1]);
                            }
                            break;

                        case "status":
                            // Codes 10, 11 and 12 map to combinations of status and cancelStatus.
                            // Any other number, including what ToInt returns for unparseable text,
                            // is compared with status and restricted to cancelStatus 0. The number
                            // is written inline, so i and the parameter list stay unchanged.
                            var statusI = StringExt.ToInt(item.Value);
                            if (statusI == 10)
                            {
                                //待支付
                                where += "  AND status =8 ";
                            }
                            else if (statusI == 11)
                            {
                                //已取消
                                where += " AND cancelStatus =1";
                            }
                            else if (statusI == 12)
                            {
                                //代取单 包括所有流程状态，不包括已取消
                                where += " AND status in(1,2,3,4,5,6,7) AND cancelStatus =0";
                            }
                            else
                            {
                                where = where + " AND status=" + statusI.ToString() + " AND cancelStatus =0";
                            }
                            break;
                        default:
                            // Any other key is taken as a column name and compared for equality;
                            // empty values are skipped.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                conditionslist.Add(item.Value);
                            }
                            break;
                    }

                }
            }
            where += orderby;
            // orderby is appended directly after the filters, so it must start with ORDER BY or be
            // empty. The parameters go in placeholder order.
            return DbHelper.CurrentDb.Page<OrderEstimate>(pageIndex, pageSize, where, conditionslist.ToArray());
        }


        /// <summary>
        /// / 根据条件查询前几条
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<OrderEstimate> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Without an explicit order the rows come by id, highest first.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count becomes the TOP limit, and where and orderBy are inserted as raw SQL.
            var sql = string.Format("select top {0} * from [OrderEstimate] where {1} order by {2}", count, where, orderBy);
            return Query<OrderEstimate>(sql).ToList();
        }

        /// <summary>
        /// 获得时间区域内的
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<OrderEstimate> GetListByDate(string start, string end)
        {
            // Both bounds are inclusive and are passed as parameters, as strings, for comparison
            // with createTime.
            var sql = "select  * from [OrderEstimate] where createTime>=@0 and createTime<= @1";
            return Query<OrderEstimate>(sql, start, end).ToList();
        }

        /// <summary>
        /// 根据订单编号查询
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public OrderEstimate GetOrderByOrderNo(string orderNo)
        {
            // Looks up a single row by orderNo, returning the first match as FirstOrDefault gives
            // it.
            var model = FirstOrDefault("where orderNo=@0", orderNo);
            return model;
        }
    }
}

/*
 * Pages and looks up orders recorded for cities without service. Page switches on the lower-cased
 * condition key. Named keys map to fixed columns or match shapes, "star" and "end" carry
 * "column,value" pairs for inclusive bounds, and "status" adds a filter only for 0 or 1. Any other
 * key becomes an equality on the bracket-quoted column. The sort text is checked by OrderByClause.
 * GetOrderInfo looks an order up by its number and throws instead of returning null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;

namespace Garletix.Content.Service
{
    /// <summary> 
    /// 暑假未开通业务的城市订单 封装类。
    /// 手动编写业务逻辑代码。
    /// </summary>
    public class NoOpenOrderService : ServiceBase<NoOpenOrder>
    {
        /// <summary>
        /// 分页方法。
        /// </summary>
        /// <param name="pageIndex">当前页。</param>
        /// <param name="pageSize">每页条数。</param>
        /// <param name="conditions">查询条件键值集合。</param>
        /// <param name="orderby">排序。</param>
        /// <returns></returns>
        public Page<NoOpenOrder> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string whereBuilder = string.Format(@" WHERE 1=1 ");
            List<object> lstArgs = new List<object>();

            #region 条件组合
            // i is the next placeholder number and only moves when a value is added, so @i always
            // points at lstArgs[i].
            int i = 0;
            if (conditions.Count > 0)
            {

                foreach (var cond in conditions)
                {
                    // Lower-casing makes key matching case-insensitive: "OrderNo" and "orderno"
                    // both reach the orderno case.
                    switch (cond.Key.ToLower())
                    {
                        case "shippertel":
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // One value is bound to a single placeholder that is used twice,
                                // matching either shipperTel or orderNo. No wildcards are added,
                                // so the LIKE only widens if the value carries its own % signs.
                                whereBuilder += string.Format(@" AND ((shipperTel like @{0})OR (orderNo like @{0})) ", i);
                                i += 1;
                                lstArgs.Add(cond.Value);
                            }
                            break;
                        case "orderno":
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // The caller's spelling of the key is written into the SQL; the
                                // case guard ensures it lower-cases to "orderno".
                                whereBuilder += string.Format(@" AND {0} like '%'+@{1}+'%' ", cond.Key, i);
                                i += 1;
                                lstArgs.Add(cond.Value);
                            }
                            break;
                        case "city":
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // The city filter is a contains match on the areaName column.
                                whereBuilder += string.Format(@" AND areaName like '%'+@{0}+'%' ", i);
                                i += 1;
                                lstArgs.Add(cond.Value);
                            }
                            break;
                        case "followuser":
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // The follow-up user is an exact match against the remorks2
                                // column.
                                whereBuilder += string.Format(@" AND remorks2=@{0} ", i);
                                i += 1;
                                lstArgs.Add(cond.Value);
                            }
                            break;
                        case "star":
                            // The value must be "column,value": "createTime,X" yields " AND
                            // [createTime]>=@n " with X as the argument. Without a comma, index
                            // [1] throws IndexOutOfRangeException, and there is no empty-value
                            // check on this path.
                            var startvalue = cond.Value.Split(',');
                            whereBuilder += string.Format(@" AND {0}>=@{1} ", QuoteColumn(startvalue[0]), i);
                            i += 1;
                            lstArgs.Add(startvalue[1]);
                            break;
                        case "end":
                            var endvalue = cond.Value.Split(',');
                            // This is the inclusive upper bound and uses the same "column,value"
                            // shape as "star".
                            whereBuilder += string.Format(@" AND {0}<=@{1} ", QuoteColumn(endvalue[0]), i);
                            i += 1;
                            lstArgs.Add(endvalue[1]);
                            break;
                        case "status":
                            int status = cond.Value.ToInt();
                            // Only 0 and 1 add a status filter; any other converted value leaves
                            // status unfiltered and uses no placeholder.
                            if (status==0)
                            {
                                whereBuilder += "  AND status =0 ";
                            }
                            else if (status==1)
                            {
                                whereBuilder += "  AND status =1 ";
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // Unrecognised keys with a value become exact equality on the key
                                // as a quoted column.
                                whereBuilder += string.Format(@" AND {0}=@{1} ", QuoteColumn(cond.Key), i);
                                i += 1;
                                lstArgs.Add(cond.Value);
                            }
                            break;
                    }
                }
            }
            #endregion

            whereBuilder += OrderByClause(orderby);
            Page<NoOpenOrder> list = DbHelper.CurrentDb.Page<NoOpenOrder>(pageIndex, pageSize, whereBuilder, lstArgs.ToArray());
            return list;
        }

        /// <summary>
        /// 以方括号引用列名。
        /// </summary>
        private static string QuoteColumn(string name)
        {
            // Trims the name, doubles any ] and wraps it in brackets: " a]b " becomes "[a]]b]".
            return "[" + name.Trim().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 校验排序子句，只允许列名、ASC/DESC 及逗号。
        /// </summary>
        private static string OrderByClause(string orderby)
        {
            // Same rule as the other services: null or blank passes, and anything but column names
            // with optional ASC/DESC separated by commas throws ArgumentException.
            if (string.IsNullOrWhiteSpace(orderby) || Regex.IsMatch(orderby, @"^\s*ORDER\s+BY\s+[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
            {
                return orderby;
            }
            throw new ArgumentException("orderby");
        }

        /// <summary>
        /// 根据id获取一条数据。
        /// </summary>
        /// <param name="no">订单编号</param>
        /// <returns>数据模型对象。</returns>
        public NoOpenOrder GetOrderInfo(string no)
        {
            // Matches on orderNo, so the argument is an order number, not a row id.
            NoOpenOrder model = this.FirstOrDefault("where orderNo=@0", no);
            if (model == null)
            {
                // A missing order raises BybExecptionExt with its message, so callers never
                // receive null from this method.
                throw new BybExecptionExt("订单不存在");
            }
            return model;
        }
    }
}

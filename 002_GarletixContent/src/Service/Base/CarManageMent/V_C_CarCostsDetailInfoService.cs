/*
 * Builds paged and top-N queries over V_C_CarCostsDetailInfo rows by turning a dictionary of
 * conditions into a SQL where clause with numbered @N placeholders. In each paging method a
 * counter moves in step with an argument list, so placeholder @N refers to args[N] when both are
 * handed to DbHelper.CurrentDb.Page. The caller's orderby text is appended after the last
 * condition. GetTopList instead takes raw where and order text and runs one select through Query.
 */
using Garletix.Repository;
using Garletix.Content.Model.Ext.CarManageMent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service.Base.CarManageMent
{
    public class V_C_CarCostsDetailInfoService :  ServiceBase<V_C_CarCostsDetailInfo>
    {


        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_C_CarCostsDetailInfo> GetNoCarPage(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            #region SQL
            // The 1=1 start lets every condition be appended the same way with a leading "and";
            // rows with status 0 are left out by this method.
            var where = " where 1= 1 AND status !=0 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                // count stays equal to args.Count in every branch, so the placeholder @count names
                // the value added right after it.
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "":
                            break;
                        default:
                            // Values that are empty or only whitespace after trimming add nothing;
                            // any other key is written as a column name exactly as spelled, and
                            // the value is bound without wildcards, so key plateNO with value
                            // "%A1%" gives "and plateNO like @0" and args ["%A1%"].
                            if (!string.IsNullOrEmpty(item.Value.ToString().Trim()))
                            {
                                where += $@"  and {item.Key} like @{count} ";
                                count++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            #endregion

            // orderby was appended straight after the last condition, so it must bring its own
            // leading space and ORDER BY keyword; an empty dictionary leaves only the base filter.
            return DbHelper.CurrentDb.Page<V_C_CarCostsDetailInfo>(pageIndex, pageSize, where, args.ToArray());
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_C_CarCostsDetailInfo> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            #region SQL
            // No status filter is applied by default here, unlike GetNoCarPage, so rows of any
            // status match unless a status key is given.
            var where = "  WHERE 1=1  ";
            var args = new List<object>();

            // Example: {"status":"1","city":"ab"} gives " and status =@0  and city like '%'+@1+'%'
            // " with args ["1","ab"].
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // Adds a fixed filter with no placeholder, yet still consumes one counter
                        // step and one argument, so later placeholders stay aligned with args.
                        case "invalidstatus":
                            where += $@" and status !=0 ";
                            count++;
                            args.Add(item.Value);
                            break;
                        case "status":
                            where += $@" and status =@{count} ";
                            count++;
                            args.Add(item.Value);
                            break;
                        case "name":
                            where += $@" and ((driverName like '%'+@{count}+'%' or tel like '%'+@{count}+'%' ) or (plateNO like '%'+@{count}+'%')) ";
                            count++;
                            args.Add(item.Value);
                            break;
                        case "city":
                            where += $@" and city like '%'+@{count}+'%' ";
                            count++;
                            args.Add(item.Value);
                            break;
                        case "origincity":
                            where += $@" and originCity like '%'+@{count}+'%' ";
                            count++;
                            args.Add(item.Value);
                            break;
                        case "createtime":
                            where += $@" AND C_CarInfo_createTime >=@{count} AND C_CarInfo_createTime <= DATEADD(DAY, 1, @{count})";
                            count++;
                            args.Add(item.Value);
                            break;
                        case "carshangyexiandate":
                            where += $@" AND carShangYeXianDate >=@{count} AND carShangYeXianDate <= DATEADD(DAY, 1, @{count})";
                            count++;
                            args.Add(item.Value);
                            break;
                        default:
                            // Whitespace-only values are not trimmed away here, and the value gets
                            // % wildcards for a contains match.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += $@" AND {item.Key} like '%'+@{count}+'%' ";
                                count++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            #endregion

            return DbHelper.CurrentDb.Page<V_C_CarCostsDetailInfo>(pageIndex, pageSize, where, args.ToArray());
        }
        /// <summary>
        /// 前N行数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<V_C_CarCostsDetailInfo> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Empty inputs fall back to all rows, newest id first; where goes after the WHERE
            // keyword, so callers pass conditions only.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            #region SQL
            var sql = $@"select top {count} * from [V_C_CarCostsDetailInfo] where {where} order by {orderBy}";
            #endregion
            var data = Query<V_C_CarCostsDetailInfo>(sql).ToList();
            return data;
        }
    }
}

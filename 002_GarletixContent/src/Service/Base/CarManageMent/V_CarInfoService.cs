/*
 * Adds, updates, bulk-updates, deletes, pages and takes the top N of V_C_CarInfo records. Add and
 * Modify pass the model to the base Insert and Update, while UpdateFiled, GetTopList and both
 * paging methods build SQL text themselves. The paging methods turn a condition dictionary into a
 * where clause whose numbered @N placeholders line up with an argument array given to
 * DbHelper.CurrentDb.Page, then append the caller's orderby text. UpdateFiled and GetTopList
 * address the [C_V_CarInfo] table name.
 */
using Garletix.Repository;
using Garletix.Content.Model.Ext.CarManageMent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service.Base.CarManageMent
{
    public class V_CarInfoService : ServiceBase<V_C_CarInfo>
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(V_C_CarInfo model)
        {
            base.Insert(model);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Modify(V_C_CarInfo model)
        {
            base.Update(model);
        }

        /// <summary>
        /// 批量更新
        /// </summary>
        /// <param name="strWhere"></param>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // strWhere is placed right after SET, so it carries the assignments and any filter;
            // "status=1 where id='x'" gives "update [C_V_CarInfo] set status=1 where id='x'".
            var sqlStr = string.Format(@"update [C_V_CarInfo] set {0}", strWhere);
            var count = Execute(sqlStr);
            // True only when Execute reports a count above zero, so an update that matches nothing
            // returns false.
            return count > 0;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                base.Delete("where id=@0", id);
                // True means only that no exception was thrown, even if no row had that id; any
                // exception is caught and reported as false.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_C_CarInfo> GetNoCarPage(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            #region SQL
            // Rows with status 0 are left out; each other non-empty key adds a "like @N" filter
            // with the value bound unwildcarded, and whitespace-only values are skipped after
            // trimming.
            var where = " where 1= 1 AND status !=0 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                // count stays equal to args.Count in every branch, so @count always names the
                // value added next.
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "":
                            break;
                        default:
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

            return DbHelper.CurrentDb.Page<V_C_CarInfo>(pageIndex, pageSize, where, args.ToArray());
        }




        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_C_CarInfo> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            #region SQL
            // Only status 0 rows are searched by default, the reverse of GetNoCarPage's filter.
            var where = "  WHERE 1=1  AND status=0";
            var args = new List<object>();

            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // Writes a fixed filter without a placeholder but still takes one counter
                        // step and one argument, keeping later placeholders aligned.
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
                            where += $@" and ((driverName like '%'+@{count}+'%' or tel like '%'+@{count}+'%' ) or (plateNO like '%'+@{count}+'%') or (carEngineNo like '%'+@{count}+'%' ) or (carUniqCode like '%'+@{count}+'%' )) ";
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
                            where += $@" AND createTime >=@{count} AND createTime <= DATEADD(DAY, 1, @{count})";
                            count++;
                            args.Add(item.Value);
                            break;
                        case "updatetime":
                            where += $@" AND updatetime >=@{count} AND updatetime <= DATEADD(DAY, 1, @{count})";
                            count++;
                            args.Add(item.Value);
                            break;
                        case "carshangyexiandate":
                            where += $@" AND carShangYeXianDate >=@{count} AND carShangYeXianDate <= DATEADD(DAY, 1, @{count})";
                            count++;
                            args.Add(item.Value);
                            break;
                        default:
                            // Any other key becomes a column name as written, with a contains
                            // match; empty values are skipped, but whitespace is not trimmed.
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

            // orderby was appended with no separator, so it must bring its own leading space and
            // ORDER BY keyword.
            return DbHelper.CurrentDb.Page<V_C_CarInfo>(pageIndex, pageSize, where, args.ToArray());
        }
        /// <summary>
        /// 前N行数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<V_C_CarInfo> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Empty where selects all rows and empty orderBy sorts by id descending; where goes
            // after the WHERE keyword, so callers pass conditions only.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            #region SQL
            // With count 10 and both defaults this gives "select top 10 * from [C_V_CarInfo] where
            // 1=1  order by  id desc ".
            var sql = $@"select top {count} * from [C_V_CarInfo] where {where} order by {orderBy}";
            #endregion
            var data = Query<V_C_CarInfo>(sql).ToList();
            return data;
        }
    }
}

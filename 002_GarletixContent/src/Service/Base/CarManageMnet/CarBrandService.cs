/*
 * Gives the C_CarBrand table the data calls shared by these services: insert, update, a bulk
 * update from caller text, delete by id, filtered paging, a top-N list and a lookup by id.
 * Single-row writes go through the inherited ServiceBase methods. Paging builds a WHERE text with
 * positional arguments and hands both to DbHelper.CurrentDb.Page. No state is kept between calls,
 * so the methods can be called in any order.
 */
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model.Ext.CarManageMent;

namespace Garletix.Content.Service.Base.CarManageMnet
{
    public class CarBrandService : ServiceBase<C_CarBrand>
    {
        #region  BasicMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(C_CarBrand model)
        {
            base.Insert(model);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Modify(C_CarBrand model)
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
            var sqlStr = @"update [C_CarBrand] set {0}";
            var count = Execute(string.Format(sqlStr, strWhere));
            // True only when the count returned by Execute is above zero, so a statement that
            // touches no rows reports false.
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
                return true;
            }
            catch
            {
                // Any exception from Delete is caught and turned into false, so the caller gets no
                // detail about why the delete failed.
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
        public Page<C_CarBrand> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            #region SQL
            var where = " WHERE 1=1 ";
            var args = new List<object>();
            // conditions must not be null, because Count is read before anything else; an empty
            // dictionary leaves only the 1=1 filter.
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += $@" AND {item.Key} like '%'+@{count}+'%' ";
                                // The placeholder index advances only when a value is used,
                                // keeping @n matched to args[n]; for example {name:"Ben", code:"",
                                // city:"X"} adds "name like '%'+@0+'%'" and "city like '%'+@1+'%'"
                                // with args [Ben, X], while the empty code entry is skipped.
                                count++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            #endregion

            // orderby was appended unchanged after the filters, so it must carry its own ORDER BY
            // keyword or be empty.
            return DbHelper.CurrentDb.Page<C_CarBrand>(pageIndex, pageSize, where, args.ToArray());
        }
        /// <summary>
        /// 前N行数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<C_CarBrand> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With count 5 and both strings empty, the query becomes "select top 5 * from
            // [C_CarBrand] where 1=1 order by id desc", which returns the five rows with the
            // highest ids.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            #region SQL
            var sql = $@"select top {count} * from [C_CarBrand] where {where} order by {orderBy}";
            #endregion
            var data = Query<C_CarBrand>(sql).ToList();
            return data;
        }
        #endregion  BasicMethod

        #region  ExtensionMethod
        /// <summary>
        /// 得到车辆品牌
        /// </summary>
        public C_CarBrand GetCarBrand(string id)
        {
            var sql = "select * from C_CarBrand where id = @0";
            // The id is passed as the positional @0 argument, and the first matching row comes
            // back from FirstOrDefault.
            return FirstOrDefault(sql, id);
        }
        #endregion  ExtensionMethod
    }
}

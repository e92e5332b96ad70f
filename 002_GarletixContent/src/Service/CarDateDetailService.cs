/*
 * Provides data access for C_CarDateDetail rows through the inherited ServiceBase helpers: insert,
 * update, delete by id, lookup by car id, a filtered paged query and a top-N list. Page builds its
 * WHERE clause from a dictionary and passes the values as numbered parameters. UpdateFiled and
 * GetTopList place the caller's SQL fragments directly into the statement text. No state is kept
 * between calls.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model.Ext.CarManageMent;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class CarDateDetailService : ServiceBase<C_CarDateDetail>
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(C_CarDateDetail model)
        {
            this.Insert(model);
        }
        public void Modify(C_CarDateDetail model)
        {
            this.Update(model);
        }
        /// <summary>
        /// 批量修改字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // The argument is placed right after SET, so it must supply the column assignments and
            // any WHERE clause; with no WHERE in it, every row in the table is updated.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = $"update [C_CarDateDetail] set {strWhere}";
            var count = this.Execute(sql);
            // True when at least one row was affected.
            return count > 0;
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            try
            {
                // Any exception from the delete becomes false; true is returned whether or not a
                // row with that id existed.
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 根据Carid获取对象
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public C_CarDateDetail GetModelByCarId(string carId)
        {
            return this.FirstOrDefault("SELECT * FROM [C_CarDateDetail] WHERE carId=@0",carId);
        }
        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<C_CarDateDetail> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starting with 1=1 lets each filter be appended with a leading AND, without checking
            // whether it is the first.
            string where = " WHERE 1=1 ";
            List<object> sqlPara = new List<object>();
            // conditions must be non-null; an empty dictionary yields an unfiltered page.
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    string key = item.Key.ToLower();
                    // Only the default branch exists, so every key becomes a LIKE filter on the
                    // column named by the original, un-lowercased key.
                    switch (key)
                    {
                        default:
                            {
                                // Empty values are skipped without advancing index, so the
                                // placeholders stay numbered to match sqlPara. For example,
                                // {name:"abc", plate:"", color:"red"} yields AND name like
                                // '%'+@0+'%' AND color like '%'+@1+'%' with parameters
                                // ["abc","red"].
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    where += $" AND {item.Key} like '%'+@{index}+'%' ";
                                    index++;
                                    sqlPara.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return DbHelper.CurrentDb.Page<C_CarDateDetail>(pageIndex, pageSize, where, sqlPara.ToArray());
        }

        /// <summary>
        /// 获取顶部列表
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<C_CarDateDetail> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With count 5 and both fragments empty, the query is select top 5 * from
            // [C_CarDateDetail] where 1=1 order by id desc, which returns the five highest ids.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql =
                $"select top {count} * from [C_CarDateDetail] where {where} order by {orderBy}";
            return this.Query(sql).ToList();
        }
    }
}

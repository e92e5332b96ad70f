/*
 * Data access for OrderPackage rows, which link an order number to a package; PackageService reads
 * them through their orderno and packageid columns. It offers insert, update, a raw SET-clause
 * update and delete by id. Its paged search turns each non-empty filter into a LIKE on the column
 * named by the filter's key. A TOP-N query falls back to all rows, newest id first, when its
 * arguments are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    /// <summary>
    /// OrderPackage仓储架构类----OrderPackageService
    /// </summary>
    public class OrderPackageService : ServiceBase<OrderPackage>
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(OrderPackage model)
        {
            Insert(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Modify(OrderPackage model)
        {
            Update(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // strWhere follows SET directly, so its WHERE part decides which rows change; without
            // one, every row is updated.
            string strSql = string.Format(@"update [OrderPackage] set {0}", strWhere);           
            int rows = Execute(strSql);
            // True when at least one row was affected.
            return rows > 0;
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                // Any exception is turned into false.
                Delete("where id=@0", id);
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
        public Page<OrderPackage> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";

            List<object> param = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var condition in conditions)
                {
                    string key = condition.Key.ToLower();
                    switch (key)
                    {
                        default:
                            // Empty filter values add no clause and no parameter, so the @n
                            // indexes match param positions.
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, i);
                                i++;
                                param.Add(condition.Value);
                            }
                            break;
                    }

                }
            }
            where += orderby;
            // orderby is appended raw and must include ORDER BY.
            return DbHelper.CurrentDb.Page<OrderPackage>(pageIndex, pageSize, where, param.ToArray());
        }
        /// <summary>
        /// 按条件获取前N项数据(不便于程序移植：top)
        /// </summary>
        public List<OrderPackage> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count goes straight into TOP; empty where or orderBy fall back to 1=1 and id desc.
            var sql = string.Format("select top {0} * from [OrderPackage] where {1} order by {2}", count, where, orderBy);
            return Query<OrderPackage>(sql).ToList();
        }      
    }
}

/*
 * Reads and writes OrderGroup rows through ServiceBase with the same patterns as the other order
 * services: raw SQL text for bulk updates and top-N queries, and parameterised where clauses for
 * delete and lookup by id. Page builds its WHERE clause from a dictionary of filters, advancing a
 * placeholder counter only when it adds a parameter value so that each @n matches the n-th entry
 * of the array passed to DbHelper.CurrentDb.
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
    public class OrderGroupService : ServiceBase<OrderGroup>
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(OrderGroup model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改，不修改关键字段，比如创建时间
        /// </summary>
        /// <param name="model"></param>
        public void Modify(OrderGroup model)
        {
            Update(model);
        }


        /// <summary>
        /// 更新多个字段
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            // The caller's text goes after set unchanged and must include the assignments and any
            // row filter; an empty value becomes 1=1.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = string.Format("update [OrderGroup] set {0}", strWhere);
            int result = Execute(sql);
            return result > 0;
        }

        /// <summary>
        /// 删除多条记录
        /// </summary>
        public bool Remove(string id)
        {
            // Exceptions are swallowed and reported as false; true only means Delete returned
            // normally.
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
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="conditions">查询条件</param>
        /// <param name="OrderGroupby">排序条件</param>
        /// <returns></returns>
        public Page<OrderGroup> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string OrderGroupby)
        {
            // 1=1 lets every filter start with AND.
            var where = " WHERE 1=1 ";
            List<object> conditionslist = new List<object>();
            if (conditions.Count > 0)
            {
                // i advances only together with conditionslist, keeping @n aligned with its value.
                int i = 0;
                foreach (var item in conditions)
                {
                    var key = item.Key.ToLower();
                    switch (key)
                    {
                        // A non-empty remark is matched as a contains search, using the key text
                        // as given as the column name.
                        case "remark":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                conditionslist.Add(item.Value);
                            }
                            break;
                        case "status":
                            // The parsed number is inlined rather than parameterised, so i does
                            // not change.
                            var status = StringExt.ToInt(item.Value);
                            where = where + " AND status=" + status.ToString();
                            break;
                        default:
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
            where += OrderGroupby;
            // OrderGroupby is appended as is and must begin with ORDER BY or be empty.
            return DbHelper.CurrentDb.Page<OrderGroup>(pageIndex, pageSize, where, conditionslist.ToArray());
        }
        /// <summary>
        /// 根据条件查询前几条
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="OrderGroupBy"></param>
        /// <returns></returns>
        public List<OrderGroup> GetTopList(int count, string where, string OrderGroupBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Defaults to newest id first; count, where and the ordering are inserted as raw SQL.
            OrderGroupBy = string.IsNullOrEmpty(OrderGroupBy) ? " id desc " : OrderGroupBy;
            var sql = string.Format("select top {0} * from [OrderGroup] where {1} Order by {2}", count, where, OrderGroupBy);
            return Query<OrderGroup>(sql).ToList();
        }



        #region  个性化
        public string addOrder()
        {


            // Always returns an empty string.
            return "";

        }

        /// <summary>
        /// 根据id查询实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrderGroup getOrderGroupById(String id)
        {
            // Returns the first row whose id matches the parameter, as FirstOrDefault yields it.
            var models = FirstOrDefault("where id=@0", id);
            return models;
        }

        #endregion
    }
}

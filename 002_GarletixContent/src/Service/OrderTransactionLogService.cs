/*
 * Records and retrieves OrderTransactionLog rows: add, update, fetch by Guid, raw SET update,
 * delete, paged LIKE search and top-N lists. It also looks rows up by user and time window, by
 * transaction number and by order number. Lookups that may match several rows sort by insertTime
 * descending, so the single-row methods return the most recent log entry. The two-argument
 * GetTransactionByOrderNo finds the latest entry for an order that belongs to a different
 * transaction than the one given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using System.Web;
using Garletix.Common;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Service具体化类
    /// </summary>
    public class OrderTransactionLogService : ServiceBase<Garletix.Content.Model.OrderTransactionLog>
    {
        #region 基本操作

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="model">实体类</param>
        public void Add(Garletix.Content.Model.OrderTransactionLog model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">实体类</param>
        public void Modify(Garletix.Content.Model.OrderTransactionLog model)
        {
            Update(model);
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="recId">id标识</param>
        /// <returns>实体类</returns>
        public OrderTransactionLog GetModel(Guid id)
        {
            return FirstOrDefault("where id=@0", id);
        }

        /// <summary>
        /// 修改某一个字段
        /// </summary>
        /// <param name="strWhere">条件</param>
        public bool UpdateFiled(string strWhere)
        {
            // The text is spliced verbatim after SET, so it must include the assignments and any
            // WHERE; null or empty becomes " 1=1 ". Returns true when any row was affected.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var strSql = string.Format("update [OrderTransactionLog] set {0}", strWhere);
            var result = Execute(strSql);
            return result > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="model">实体类</param>
        public bool Remove(string id)
        {
            try
            {
                // Exceptions are swallowed, so false is the only sign of failure.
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
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="strwhere"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<OrderTransactionLog> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var strSql = " WHERE 1=1 ";

            List<Object> param = new List<object>();
            var index = 0;
            if (conditions.Count > 0)
            {
                foreach (var cd in conditions)
                {
                    // Each non-empty value adds a substring LIKE on that column, numbered @0, @1,
                    // ... in the order the clauses are added, and param receives the values in
                    // that same order; empty values add nothing. orderby follows verbatim.
                    switch (cd.Key.ToLower())
                    {
                        default:
                            if (!string.IsNullOrEmpty(cd.Value))
                            {
                                strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", cd.Key, index++);
                                param.Add(cd.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;
            return DbHelper.CurrentDb.Page<OrderTransactionLog>(pageIndex, pageSize, strSql, param.ToArray());

        }

        /// <summary>
        /// 查询大于num的几条记录
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<OrderTransactionLog> GetTopList(int count, string @where, string orderBy)
        {
            @where = string.IsNullOrEmpty(@where) ? " 1=1 " : @where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // With count 10, where "userId is not null" and no orderBy, this runs "select top 10 *
            // from [OrderTransactionLog] where userId is not null order by id desc".
            var sql = string.Format("select top {0} * from [OrderTransactionLog] where {1} order by {2}", count, @where, orderBy);
            return Query<OrderTransactionLog>(sql).ToList();
        }

        public List<OrderTransactionLog> GetOrderTransactionLog(string userId, string star, string end)
        {
            // userId goes through ToGuid; star and end are inclusive string bounds compared by the
            // database.
            var sql = "WHERE userId = @0 and inserttime>=@1 and inserttime<=@2  order by inserttime desc";
            var result = Query<OrderTransactionLog>(sql, userId.ToGuid(), star, end).ToList();
            return result;
        }

        public List<OrderTransactionLog> GetOrderTransactionLog(string star, string end)
        {
            // Same inclusive window across all users.
            var sql = "WHERE inserttime>=@0 and inserttime<=@1  order by inserttime desc";
            var result = Query<OrderTransactionLog>(sql, star, end).ToList();
            return result;
        }

        public OrderTransactionLog GetTransaction(string transactionNo)
        {
            // Several rows may share a transactionNo; the newest by insertTime is returned.
            var sql = " where transactionNo=@0 order by  insertTime desc";
            var model = FirstOrDefault(sql, transactionNo);
            return model;
        }

        public OrderTransactionLog GetTransactionByOrderNo(string orderNo)
        {
            // Returns the latest entry for the order, whatever its transaction number.
            var sql = " where orderNo=@0  order by  insertTime desc";
            var model = FirstOrDefault(sql, orderNo);
            return model;
        }

        public OrderTransactionLog GetTransactionByOrderNo(string orderNo, string transactionNo)
        {
            // The given transaction is excluded: if an order has T1 logged and then T2, passing T2
            // returns the T1 entry, and passing a number not on the order returns the newest
            // entry.
            var sql = " where orderNo=@0 AND transactionNo!=@1 order by  insertTime desc";
            var model = FirstOrDefault(sql, orderNo, transactionNo);
            return model;
        }
        #endregion
    }
}

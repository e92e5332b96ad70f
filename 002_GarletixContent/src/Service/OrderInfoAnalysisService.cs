/*
 * Keeps OrderInfoAnalysis records: adding, updating, fetching by Guid id, deleting, and listing
 * them by user or by insert-time window. Each method goes straight to the database through the
 * inherited ServiceBase helpers, except Page, which calls DbHelper.CurrentDb directly; the class
 * holds no state between calls. Page turns every non-empty condition into a substring LIKE filter,
 * and the time-window queries return the newest rows first.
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
    public class OrderInfoAnalysisService : ServiceBase<Garletix.Content.Model.OrderInfoAnalysis>
    {
        #region 基本操作

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="model">实体类</param>
        public void Add(Garletix.Content.Model.OrderInfoAnalysis model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">实体类</param>
        public void Modify(Garletix.Content.Model.OrderInfoAnalysis model)
        {
            Update(model);
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="recId">id标识</param>
        /// <returns>实体类</returns>
        public OrderInfoAnalysis GetModel(Guid id)
        {
            return FirstOrDefault("where id=@0", id);
        }

        /// <summary>
        /// 修改某一个字段
        /// </summary>
        /// <param name="strWhere">条件</param>
        public bool UpdateFiled(string strWhere)
        {
            // The text is spliced verbatim after SET, so it must carry the assignments and any
            // WHERE; null or empty becomes " 1=1 ". True means at least one row changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var strSql = string.Format("update [OrderInfoAnalysis] set {0}", strWhere);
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
                // Any exception from the delete is swallowed and reported as false.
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
        public Page<OrderInfoAnalysis> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var strSql = " WHERE 1=1 ";

            List<Object> param = new List<object>();
            var index = 0;
            if (conditions.Count > 0)
            {
                foreach (var cd in conditions)
                {
                    // Each non-empty value adds "AND key like '%'+@n+'%'", and n advances only
                    // when a clause is added; {userId:"ab", remark:""} yields one clause on @0 and
                    // param ["ab"]. orderby is then appended as given, so it must include "order
                    // by" itself.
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
            return DbHelper.CurrentDb.Page<OrderInfoAnalysis>(pageIndex, pageSize, strSql, param.ToArray());

        }

        /// <summary>
        /// 查询大于num的几条记录
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<OrderInfoAnalysis> GetTopList(int count, string @where, string orderBy)
        {
            @where = string.IsNullOrEmpty(@where) ? " 1=1 " : @where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count, where and orderBy go into the SQL text unchanged; an empty where falls back
            // to " 1=1 " and an empty orderBy to " id desc ".
            var sql = string.Format("select top {0} * from [OrderInfoAnalysis] where {1} order by {2}", count, @where, orderBy);
            return Query<OrderInfoAnalysis>(sql).ToList();
        }
        #endregion

        public List<OrderInfoAnalysis> GetUserLog(string userId)
        {
            // userId is passed as the raw string here, whereas GetOrderInfoAnalysis converts it
            // with ToGuid first.
            var sql = "WHERE userId=@0 ";
            var result = Query<OrderInfoAnalysis>(sql, userId).ToList();
            return result;
        }

        public List<OrderInfoAnalysis> GetOrderInfoAnalysis(string userId, string star, string end)
        {
            // Both bounds are inclusive and are sent as strings, leaving the comparison with
            // inserttime to the database.
            var sql = "WHERE userId = @0 and inserttime>=@1 and inserttime<=@2  order by inserttime desc";
            var result = Query<OrderInfoAnalysis>(sql, userId.ToGuid(), star, end).ToList();
            return result;
        }

        public List<OrderInfoAnalysis> GetOrderInfoAnalysis(string star, string end)
        {
            // Same inclusive window over all users, newest first.
            var sql = "WHERE inserttime>=@0 and inserttime<=@1  order by inserttime desc";
            var result = Query<OrderInfoAnalysis>(sql, star, end).ToList();
            return result;
        }
    }
}

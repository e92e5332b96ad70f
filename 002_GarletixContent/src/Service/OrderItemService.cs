/*
 * Data access for OrderItem rows: entries kept per order number that carry lng and lat coordinates
 * and a type column, with type 2 read as stops in sortid order. Plain insert, update, delete and a
 * raw SET-clause update sit beside a paged search that turns each non-empty filter into a LIKE
 * clause, and a TOP-N query. Lookups by order number return items sorted by type.
 * GetStarOrEndAddressList joins to Order and returns "lng,lat" strings filtered by city, car type
 * and item type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class OrderItemService : ServiceBase<OrderItem>
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(OrderItem model)
        {
            Insert(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Modify(OrderItem model)
        {
            Update(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // strWhere is the text placed after SET, such as "status=1 where id=@x" written out
            // literally, so any row condition must be part of it; without a WHERE inside it, every
            // row is updated.
            string strSql = string.Format(@"update [OrderItem] set {0}", strWhere);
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
                // Any exception is reported as false instead of propagating.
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
        public Page<OrderItem> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starting with 1=1 lets every filter be appended with a leading AND.
            string where = " WHERE 1=1 ";

            List<object> param = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var condition in conditions)
                {
                    // The key is lower-cased only for the switch; the original key text goes into
                    // the SQL as the column name.
                    string key = condition.Key.ToLower();
                    switch (key)
                    {
                        default:
                            // Empty values add no clause and use no parameter index, which keeps
                            // @n aligned with param positions; for example {name:"a", phone:"",
                            // city:"b"} gives name like @0 and city like @1 with params [a, b].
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
            // orderby is appended raw after the filters, so it must carry its own ORDER BY
            // keyword, e.g. " order by id desc".
            return DbHelper.CurrentDb.Page<OrderItem>(pageIndex, pageSize, where, param.ToArray());
        }
        /// <summary>
        /// 按条件获取前N项数据(不便于程序移植：top)
        /// </summary>
        public List<OrderItem> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With both arguments empty, the query returns all rows with the newest id first; TOP
            // ties the query to SQL Server syntax.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count is formatted straight into TOP, so count 5 gives "select top 5 * from
            // [OrderItem] ...".
            var sql = string.Format("select top {0} * from [OrderItem] where {1} order by {2}", count, where, orderBy);
            return Query<OrderItem>(sql).ToList();
        }

        /// <summary>
        /// 根据订单号查询起点经纬度
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<OrderItem> GetListByOrderNo(string orderNo)
        {
            string where = " WHERE orderNo=@0 ORDER BY TYPE ASC";
            // Items of the order sorted by type ascending, so the lowest type value comes first.
            return this.Query(where, orderNo).ToList();
        }

        public OrderItem GetFirstByOrderNo(string orderNo)
        {
            string where = " WHERE orderNo=@0 ORDER BY TYPE ASC";
            // The order's lowest-type item, or null when the order has no items.
            return this.FirstOrDefault(where,orderNo);
        }

        public List<OrderItem> GetStopListByOrderNo(string orderNo)
        {
            string where = " WHERE orderNo=@0 and type=2 ORDER BY sortid ASC";
            // Only the type 2 items of the order, in their sortid sequence.
            return this.Query(where, orderNo).ToList();
        }

        public List<VisualMapDriverPoint> GetStarOrEndAddressList(Dictionary<string, string> conditions)
        {
            // Each coordinate pair is concatenated into one "lng,lat" text column named lnglat,
            // which is the only column VisualMapDriverPoint receives.
            string where = "SELECT (Convert(NVARCHAR(50),OI.lng)+','+Convert(NVARCHAR(50),OI.lat)) lnglat FROM OrderItem OI INNER JOIN [Order] O ON OI.orderNo=O.orderNo WHERE 1=1 ";

            List<object> param = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var condition in conditions)
                {
                    // Keys are matched case-insensitively; unrecognised keys are ignored and use
                    // no parameter index.
                    string key = condition.Key.ToLower();
                    switch (key)
                    {
                        case "city":
                            where += string.Format(" AND O.areaName=@{0}", i);
                            i++;
                            param.Add(condition.Value);
                            break;
                        case "cartype":
                            where += string.Format(" AND O.cartype=@{0}", i);
                            i++;
                            param.Add(condition.Value);
                            break;
                        case "type":
                            where += string.Format(" AND OI.type=@{0}", i);
                            i++;
                            param.Add(condition.Value);
                            break;
                    }

                }
            }
            
            // Parameters are positional, so param must stay in the same order as the @0, @1…
            // numbering built above.
            return Query<VisualMapDriverPoint>(where, param.ToArray()).ToList();
        }
    }
}

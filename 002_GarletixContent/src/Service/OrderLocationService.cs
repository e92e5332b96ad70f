/*
 * Stores and reads OrderLocation rows, the position records kept against orders and users. It
 * shares the insert, update, raw update, delete, paged LIKE search and TOP-N helpers of the other
 * services, and adds lookups by order, by order and user, and by an insertTime range.
 * GetOrderLocation and GetWorkerOrderLocation do not read this table: each builds an OrderLocation
 * from the driver's or worker's current point. Those two methods and AddOrderLocation swallow any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class OrderLocationService : ServiceBase<OrderLocation>
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(OrderLocation model)
        {  Insert(model);            
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Modify(OrderLocation model)
        {
            Update(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // The text goes right after SET, so its own WHERE part decides which rows change;
            // without one, every row is updated.
            string strSql = string.Format(@"update [OrderLocation] set {0}", strWhere);           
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
                // Any exception becomes false.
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
        public Page<OrderLocation> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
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
            // orderby is appended raw and must include its own ORDER BY keyword.
            return DbHelper.CurrentDb.Page<OrderLocation>(pageIndex, pageSize, where, param.ToArray());
        }
        /// <summary>
        /// 按条件获取前N项数据(不便于程序移植：top)
        /// </summary>
        public List<OrderLocation> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // With both arguments empty, the query returns all rows, newest id first; count goes
            // straight into the SQL Server TOP.
            var sql = string.Format("select top {0} * from [OrderLocation] where {1} order by {2}", count, where, orderBy);
            return Query<OrderLocation>(sql).ToList();
        }

        /// <summary>
        /// 根据订单号获取位置列表
        /// </summary>
        public List<OrderLocation> GetOrderLocationList(string orderNo)
        {

            // No ordering is requested, so the row order is whatever the database returns.
            return DbHelper.CurrentDb.Query<OrderLocation>("where  orderNo=@0", orderNo).ToList();
        }
        /// <summary>
        /// 获取时间段内的位置列表
        /// </summary>
        public List<OrderLocation> GetLocationListByTime(string time1, string time2)
        {

            // Both bounds are inclusive and passed as strings, so they must be text the database
            // can compare against insertTime.
            return DbHelper.CurrentDb.Query<OrderLocation>("where  insertTime>=@0 and insertTime<=@1 ", time1, time2).ToList();
        }

        /// <summary>
        /// 根据用户和订单号获取位置列表
        /// </summary>
        public List<OrderLocation> GetOrderLocationList(string userid, string orderNo)
        {

            // The parameters go in as orderNo then userid, the reverse of the method's argument
            // order; results come back oldest first.
            return DbHelper.CurrentDb.Query<OrderLocation>("where  orderNo=@0 and userid=@1  order by insertTime asc ", orderNo, userid).ToList();
        }

        /// <summary>
        /// orderNo is not used; the position comes only from the driver's latest point.
        /// </summary>
        public OrderLocation GetOrderLocation(string  orderNo,string driverId)
        {
            try
            {
                // A new DriverPointService is created on each call.
                DriverPoint point = new DriverPointService().GetDriverPoint(driverId);
                if (point != null)
                {
                    // The point has no heading or speed, so course and speed are set to 0, and
                    // insertTime takes the point's update time.
                    return new OrderLocation() { userid = point.userId, lat = point.lat, lng = point.lng,course=0,speed=0,insertTime=point.updateTime};
                }

            }
            catch { }
            // Null both when the driver has no point and when the lookup throws.
            return null;
        }

        /// <summary>
        /// Worker counterpart of GetOrderLocation; orderNo is likewise unused and the same zero
        /// course and speed apply.
        /// </summary>
        public OrderLocation GetWorkerOrderLocation(string orderNo, string workerId)
        {
            try
            {
                WorkerPoint point = new WorkerPointService().GetWorkerPoint(workerId);
                if (point != null)
                {
                    return new OrderLocation() { userid = point.userId, lat = point.lat, lng = point.lng, course = 0, speed = 0, insertTime = point.updateTime };
                }

            }
            catch { }
            return null;
        }
        
        /// <summary>
        /// Unlike Add, a failed insert is ignored here, so the caller gets no sign of whether the
        /// row was stored.
        /// </summary>
        public void AddOrderLocation(OrderLocation model)
        {
            try
            {
                Insert(model);
            }
            catch
            { }
        }
    }
}

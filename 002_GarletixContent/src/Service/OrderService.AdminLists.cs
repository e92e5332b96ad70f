/*
 * Builds the admin order list, its paid-amount totals and the list of follow-up users, and lets
 * staff assign an order to a driver or a worker. Page and both total methods share GetOrderWhere.
 * It turns a condition dictionary into AND clauses and appends the parameter values to a list
 * supplied by the caller, so each @n index equals that value's position in the list. Both assign
 * methods load the person and the order, then hand off to SetSnap, which writes the assignee and
 * saves the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public partial class OrderService
    {
        /// <summary>
        /// 订单列表查询分页
        /// </summary>
        /// <param name="conditions">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="quchong">"1":同一客户电话只取最新一单</param>
        /// <param name="carTypeCode">车型编码，-1 不限</param>
        public Page<Order> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby, string quchong, int carTypeCode)
        {
            // Every @n placeholder added below is numbered from values.Count, so this one list
            // must collect all parameters in the order they are written.
            List<object> values = new List<object>();
            // "1=1" lets every clause from GetOrderWhere start with AND, even when conditions is
            // empty.
            string sqlWhere = " WHERE 1=1 " + GetOrderWhere(conditions, values);
            if (quchong == "1")
            {
                // Keeps a row only if no order with the same shipperTel has a later createTime.
                // Two orders tied on the newest createTime are both kept.
                sqlWhere += " AND NOT EXISTS (SELECT 1 FROM [Order] o2 WHERE o2.shipperTel=[Order].shipperTel AND o2.createTime>[Order].createTime) ";
            }
            if (carTypeCode > -1)
            {
                // Takes the next free index after the condition parameters. For example, with one
                // shippertel condition (@0), carType becomes @1 and carTypeCode is added second.
                sqlWhere += string.Format(" AND carType=@{0} ", values.Count);
                values.Add(carTypeCode);
            }
            // orderby is appended as raw text after the WHERE clause, so it must carry its own
            // ORDER BY keyword or be empty.
            return DbHelper.CurrentDb.Page<Order>(pageIndex, pageSize, sqlWhere + orderby, values.ToArray());
        }

        /// <summary>
        /// 跟进订单查询分页：与订单列表同一查询
        /// </summary>
        public Page<Order> PageFollow(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby, string quchong, int carTypeCode)
        {
            // Same query, same arguments and same result as the order list.
            return Page(pageIndex, pageSize, conditions, orderby, quchong, carTypeCode);
        }

        /// <summary>
        /// 已支付订单总金额
        /// </summary>
        public decimal getTotalAmount(Dictionary<string, string> conditions)
        {
            List<object> values = new List<object>();
            // The fixed "isPay=1" prefix means the condition clauses, which all begin with AND,
            // attach straight to it. Only paid orders are summed, using totalAmount here and
            // payAmount in the next method.
            return DbHelper.CurrentDb.ExecuteScalar<decimal>("select sum(totalAmount) from [Order] WHERE isPay=1 " + GetOrderWhere(conditions, values), values.ToArray());
        }

        /// <summary>
        /// 已支付订单实付总金额
        /// </summary>
        public decimal getTotalPayAmount(Dictionary<string, string> conditions)
        {
            List<object> values = new List<object>();
            return DbHelper.CurrentDb.ExecuteScalar<decimal>("select sum(payAmount) from [Order] WHERE isPay=1 " + GetOrderWhere(conditions, values), values.ToArray());
        }

        /// <summary>
        /// 跟进客服列表
        /// </summary>
        public List<string> GetByFollow()
        {
            // Distinct names, with nulls and empty strings excluded, sorted alphabetically.
            return Query<string>("select distinct FollowUser from [Order] where FollowUser is not null and FollowUser<>'' order by FollowUser").ToList();
        }

        /// <summary>
        /// 后台指派司机接单：待抢单的订单转为已抢单，其它状态不变
        /// </summary>
        public void SnapOrderHt(string driverId, string orderNo, decimal distance, decimal snapOrderLng, decimal snapOrderLat)
        {
            // The driver is read from the business-user service, and its id, tel and name become
            // the order's assignee fields.
            var driver = new UserBusinessService().GetById(driverId);
            Order order = GetOrderInfo(orderNo);
            // The target status is 10100 for 壹平快送 orders and 20100 for every other type. SetSnap
            // applies it only when the order is still in an open state.
            SetSnap(order, driver.id, driver.tel, driver.name, order.OrderTypes == (int)DTEnum.OrderType.壹平快送 ? 10100 : 20100, distance, snapOrderLng, snapOrderLat);
        }

        /// <summary>
        /// 后台指派工人接单
        /// </summary>
        public void SnapWorkerOrderHt(string workerId, string orderNo, decimal distance, decimal snapOrderLng, decimal snapOrderLat)
        {
            var worker = new UserWorkerService().GetById(workerId);
            // Workers always get OrderStatus.已接单 as the target status, whatever the order type.
            SetSnap(GetOrderInfo(orderNo), worker.id, worker.tel, worker.name, (int)OrderStatus.已接单, distance, snapOrderLng, snapOrderLat);
        }

        /// <summary>
        /// Shared by both assign methods. The assignee, snap time, distance and snap coordinates
        /// are always overwritten. The status changes only from 待抢单 or 20099, so reassigning an
        /// order that has moved past those states changes the person but leaves the status as it
        /// was.
        /// </summary>
        private void SetSnap(Order order, Guid id, string tel, string name, int status, decimal distance, decimal lng, decimal lat)
        {
            order.businessId = id;
            order.businessTel = tel;
            order.businessName = name;
            if (order.status == (int)OrderStatus.待抢单 || order.status == 20099)
            {
                order.status = status;
            }
            order.SnapOrderTime = DateTime.Now;
            order.businessDistance = distance;
            order.SnapLng = lng;
            order.SnapLat = lat;
            // Save persists the whole modified order through the service base.
            Save(order);
        }

        /// <summary>
        /// 订单列表与合计共用的查询条件，参数接在 values 之后
        /// </summary>
        private static string GetOrderWhere(Dictionary<string, string> conditions, List<object> values)
        {
            // Returns "" for an empty dictionary, which leaves the caller's prefix unchanged.
            string sqlWhere = "";
            foreach (KeyValuePair<string, string> item in conditions)
            {
                // The index is fixed per condition before any Add, so a clause that reuses @{0}
                // several times still needs only one value.
                int i = values.Count;
                switch (item.Key.ToLower())
                {
                    case "shippertel":
                        // One search value is matched against four columns through the same @i. No
                        // % is added here, so any wildcards must already be in the value.
                        sqlWhere += string.Format(" AND ((shipperTel like @{0}) OR (followUser like @{0}) OR (businessTel like @{0}) OR (orderNo like @{0})) ", i);
                        values.Add(item.Value);
                        break;
                    case "amount":
                        sqlWhere += string.Format(" AND totalamount>=@{0} ", i);
                        values.Add(item.Value);
                        break;
                    case "city":
                        // Wraps the value in % on the SQL side, giving a contains-match on
                        // areaName; channel below works the same way.
                        sqlWhere += string.Format(" AND areaName like '%'+@{0}+'%' ", i);
                        values.Add(item.Value);
                        break;
                    case "channel":
                        sqlWhere += string.Format(" AND channel like '%'+@{0}+'%' ", i);
                        values.Add(item.Value);
                        break;
                    case "ordertypes":
                        // "0" means no order-type filter, so nothing is added and the index is not
                        // consumed.
                        if (item.Value != "0")
                        {
                            sqlWhere += string.Format(" AND ordertypes=@{0} ", i);
                            values.Add(item.Value);
                        }
                        break;
                    case "star":
                    case "end":
                        // 值为 "排序时间列,时间"，时间列取自页面的固定选项
                        string[] b = item.Value.Split(',');
                        // The text before the comma is inserted as a column name and the text
                        // after it becomes a DateTime parameter. The key "star" gives >= and any
                        // other key gives <=. A value with no comma throws
                        // IndexOutOfRangeException, and an unparsable time throws FormatException.
                        sqlWhere += string.Format(" AND {0}{1}@{2} ", b[0], item.Key == "star" ? ">=" : "<=", i);
                        values.Add(DateTime.Parse(b[1]));
                        break;
                    case "survivalstate":
                        // Only 0 to 3 add a clause; any other number adds nothing. States 0 and 3
                        // also require the order to be more than five minutes old, measured with
                        // the database clock.
                        var state = item.Value.ToInt();
                        if (state == 2)
                            sqlWhere += " AND cancelStatus in(1,2,3) and survivalState is null ";
                        else if (state == 1)
                            sqlWhere += " AND survivalState=1 ";
                        else if (state == 0)
                            sqlWhere += " AND DATEDIFF(mi,createTime,GETDATE())>5 and survivalState is null and status=0 and cancelStatus=0 ";
                        else if (state == 3)
                            sqlWhere += " AND DATEDIFF(mi,createTime,GETDATE())>5 and (survivalState is null or survivalState=0) and (status=0 or cancelStatus in(1,2,3)) ";
                        break;
                    case "status":
                        var status = item.Value.ToInt();
                        // Codes 9 to 12 and 18 filter on cancelStatus, and 1, 2 and 3 select the
                        // two finished statuses of one order family. Any other code is compared
                        // directly to the status column.
                        if (status == 9)
                            sqlWhere += " AND cancelStatus=3 ";
                        else if (status == 10)
                            sqlWhere += " AND cancelStatus=2 ";
                        else if (status == 11)
                            sqlWhere += " AND cancelStatus=1 ";
                        else if (status == 12)
                            sqlWhere += " AND cancelStatus in(1,2,3) ";
                        else if (status == 18)
                            sqlWhere += " AND cancelStatus=0 AND businessId is not null and status>0 and ispay!=1 ";
                        else if (status == 1)
                            sqlWhere += " AND (status=11000 or status=11200) AND cancelStatus=0 ";
                        else if (status == 2)
                            sqlWhere += " AND (status=20700 or status=20800) AND cancelStatus=0 ";
                        else if (status == 3)
                            sqlWhere += " AND (status=30700 or status=30800) AND cancelStatus=0 ";
                        else
                        {
                            // For example, "20100" produces "status=@i AND cancelStatus=0" and
                            // adds the int 20100, which excludes cancelled orders.
                            sqlWhere += string.Format(" AND status=@{0} AND cancelStatus=0 ", i);
                            values.Add(status);
                        }
                        break;
                    case "cancelorder":
                        // 0:未取消 1:已取消
                        sqlWhere += item.Value == "0" ? " AND cancelStatus=0 " : " AND cancelStatus>0 ";
                        break;
                    case "cancelremarks":
                        if (!string.IsNullOrEmpty(item.Value))
                        {
                            sqlWhere += string.Format(" AND CancelRemarks like '%'+@{0}+'%' ", i);
                            values.Add(item.Value);
                        }
                        break;
                    default:
                        if (!string.IsNullOrEmpty(item.Value))
                        {
                            // An unrecognised key is written in as a column name and compared by
                            // equality with its value. Empty values are skipped and take no index.
                            sqlWhere += string.Format(" AND {0}=@{1} ", item.Key, i);
                            values.Add(item.Value);
                        }
                        break;
                }
            }
            return sqlWhere;
        }
    }
}

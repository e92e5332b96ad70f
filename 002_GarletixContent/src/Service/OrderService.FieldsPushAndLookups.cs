/*
 * Sends push notifications about orders, keeps each day's order positions in a Redis geo set, and
 * answers count and list queries about drivers, workers and shippers. The worker push loads and
 * screens the order, finds nearby workers, maps them to device ids and calls Jpush. SendMsg first
 * stores a Message and then looks for the user's device in three user tables. Finished and
 * in-progress status bands are shared through two SQL fragments appended to queries. An order
 * reaches GetGeoOrderList only if SetOrderGeo stored it under the same day's key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Common.Redis;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
    public partial class OrderService
    {
        /// <summary>
        /// 抢单评分的满分，也是佣金规则价格的百分比基数
        /// </summary>
        private const int allowOrderCount = 100;

        /// <summary>
        /// 订单定位缓存key
        /// </summary>
        private const string OrderGeoKey = "ordergeo";

        /// <summary>
        /// Static, so each lock object is shared by every OrderService instance in the process
        /// rather than belonging to one instance.
        /// </summary>
        private static object lockPayOrderObject = new object();
        private static object lockPayWorkerOrderObject = new object();
        private static object lockPayPreOrderObject = new object();
        private static object lockPayBargainOrderObject = new object();

        /// <summary>
        /// 派单查询专用连接
        /// </summary>
        private Database selfPushDataBase;

        /// <summary>
        /// 已完成(已支付)订单的状态：搬家 11000/11200，货运 20700/20800，师傅 30700/30800
        /// </summary>
        private const string FinishedStatusSql = " status in (11000,11200,20700,20800,30700,30800) ";

        /// <summary>
        /// 进行中订单的状态
        /// </summary>
        private const string WorkingStatusSql = " ((status>0 and status<10901) or (status>20099 and status<20601) or (status>=30100 and status<30601)) ";

        /// <summary>
        /// 按距离推送司机订单(第一轮)
        /// </summary>
        public void PushOrderMsgByDistance(Guid shipperId, string orderNo)
        {
            // Round 0 is the first push round; the three-argument overload does the work.
            PushOrderMsgByDistance(shipperId, orderNo, 0);
        }

        /// <summary>
        /// 按距离推送师傅订单：第一轮10公里，之后20公里
        /// </summary>
        /// <param name="shipperId">货主Id</param>
        /// <param name="orderNo">订单号</param>
        /// <param name="rang">推送轮次</param>
        public void PushWorkerOrderMsgByDistance(Guid shipperId, string orderNo, int rang = 0)
        {
            // Filtering by shipperId as well means an order number that belongs to another shipper
            // is reported as not found.
            var order = FirstOrDefault("where shipperId=@0 and orderNo=@1", shipperId, orderNo);
            if (order == null)
            {
                throw new BybExecptionExt("订单不存在！", "2001");
            }
            if (order.cancelStatus > 0)
            {
                throw new BybExecptionExt("订单已取消！", "2002");
            }
            // Returns silently, with no push, when reviewStatus is above 1, the order is no longer
            // 待抢单, or the booking time is more than two hours past. For example, a 10:00 booking
            // checked at 12:01 is skipped.
            if (order.reviewStatus > 1 || order.status != (int)OrderStatus.待抢单 || order.bookTime.AddHours(2) < DateTime.Now)
            {
                return;
            }
            // Round 0 searches 10 × 1000 = 10000 and every later round 20000, matching the 10 and
            // 20 kilometres in the summary.
            var workerIds = new UserWorkerService().GetGeoWorkerList(order.lng, order.lat, (rang == 0 ? 10 : 20) * 1000);
            if (!workerIds.Any())
            {
                return;
            }
            // The id collection expands into the IN list. Workers with no mobileId, blocked
            // workers and those whose baseinfostatus is not 1 are dropped, and Distinct removes
            // duplicate device ids so each device gets one push.
            var mobileIds = Query<UserWorker>("select mobileId from [UserWorker] where id in (@ids) and mobileId <> '' and isblock=0 and baseinfostatus=1", new { ids = workerIds })
                .Select(t => t.mobileId).Distinct().ToArray();
            if (!mobileIds.Any())
            {
                return;
            }
            var extras = new Dictionary<string, object>();
            extras.Add("orderNo", order.orderNo);
            // bookType 1 gives type and sound "5" and the 实时 wording; any other bookType gives "6"
            // and 预约.
            extras.Add("type", order.bookType == 1 ? "5" : "6");
            extras.Add("soundType", order.bookType == 1 ? "5" : "6");
            extras.Add("rang", rang.ToString());
            extras.Add("startAddress", order.startAddress);
            extras.Add("endAddress", order.endAddress);
            var msg = (order.bookType == 1 ? "实时" : "预约") + "搬运订单，从 " + order.startAddress;
            // The final flag is true whenever the configuration is not dev.
            Jpush.PusnMessageToMore(mobileIds, msg, "3", extras, 1200, !ConfigService.IsDev);
        }

        /// <summary>
        /// 审核通过后推送无需预付的司机订单
        /// </summary>
        public void PushNoPayPreDriverOrderMsg(Guid shipperId, string orderNo, int rang)
        {
            // Thin wrapper that passes the caller's round straight through; the worker variant
            // below does the same.
            PushOrderMsgByDistance(shipperId, orderNo, rang);
        }

        /// <summary>
        /// 审核通过后推送无需预付的师傅订单
        /// </summary>
        public void PushNoPayPreWorkerOrderMsg(Guid shipperId, string orderNo, int rang)
        {
            PushWorkerOrderMsgByDistance(shipperId, orderNo, rang);
        }

        /// <summary>
        /// 区域订单推送给区域负责人(1)或被派单的师傅(2)
        /// </summary>
        /// <param name="pushType">1新区域订单 2派单</param>
        /// <param name="worker">接收师傅</param>
        /// <param name="order">订单</param>
        /// <param name="soundType">推送声音类型</param>
        /// <param name="rang">推送轮次</param>
        /// <param name="isProduct">正式推送环境(开发环境总是测试环境)</param>
        public void PushAreaWorkerOrderMsg(int pushType, UserWorker worker, Order order, int soundType, int rang, bool isProduct)
        {
            // With no worker or no device id there is nothing to send, so it returns without
            // error.
            if (worker == null || string.IsNullOrEmpty(worker.mobileId))
            {
                return;
            }
            var extras = new Dictionary<string, object>();
            extras.Add("orderNo", order.orderNo);
            extras.Add("type", soundType.ToString());
            extras.Add("soundType", soundType.ToString());
            extras.Add("rang", rang.ToString());
            extras.Add("pushType", pushType.ToString());
            // Only pushType 1 gets the area-order text; every other value gets the assigned-order
            // text.
            var msg = pushType == 1 ? "您有新的区域订单，请及时派单" : "您有新的派单，请及时联系客户";
            // Production delivery needs both isProduct and a non-dev configuration, so a dev setup
            // never uses production.
            Jpush.PusnMessageToOne(worker.mobileId, msg, "3", extras, 1200, isProduct && !ConfigService.IsDev);
        }

        /// <summary>
        /// 保存订单消息并推送给用户
        /// </summary>
        /// <param name="userId">接收用户Id</param>
        /// <param name="orderNo">订单号</param>
        /// <param name="content">消息内容</param>
        /// <param name="getType">消息接收人</param>
        /// <param name="status">订单状态</param>
        /// <param name="orderTypes">订单类型</param>
        /// <param name="cancelStatus">取消状态</param>
        /// <param name="path">页面链接</param>
        public void SendMsg(Guid userId, string orderNo, string content, MsgGetType getType, int status, int orderTypes, int cancelStatus = 0, string path = "")
        {
            // Any exception, from the insert, the lookups or the push, is logged with the order
            // number and swallowed, so callers never see a failure.
            try
            {
                // The message row is written before any device lookup, so it is kept even when no
                // device is found and nothing is pushed.
                DbHelper.CurrentDb.Insert(new Message
                {
                    title = content,
                    content = content,
                    userId = userId,
                    createTime = DateTime.Now,
                    getType = (int)getType,
                    sendType = (int)MsgSendType.App,
                    messageType = (int)MessageType.Order,
                    link = path
                });
                // The app is chosen by the table the user is found in: 1 shipper, 2 driver, 3 worker.
                string app = "1";
                // The first table with a non-empty mobileId wins. A user who is found in none of
                // the three gets the stored message but no push.
                var mobileId = DbHelper.CurrentDb.ExecuteScalar<string>("select mobileId from [UserShipper] where id=@0", userId);
                if (string.IsNullOrEmpty(mobileId))
                {
                    app = "2";
                    mobileId = DbHelper.CurrentDb.ExecuteScalar<string>("select mobileId from [UserBusiness] where id=@0", userId);
                }
                if (string.IsNullOrEmpty(mobileId))
                {
                    app = "3";
                    mobileId = DbHelper.CurrentDb.ExecuteScalar<string>("select mobileId from [UserWorker] where id=@0", userId);
                }
                if (string.IsNullOrEmpty(mobileId))
                {
                    return;
                }
                var parameters = new Dictionary<string, object>();
                parameters.Add("type", "2");
                parameters.Add("orderNo", orderNo);
                parameters.Add("orderStatus", status.ToString());
                parameters.Add("orderTypes", orderTypes.ToString());
                parameters.Add("cancelStatus", cancelStatus.ToString());
                parameters.Add("content", content);
                // The user-message push uses 120 where the order pushes above use 1200.
                Jpush.PusnMessageToOne(mobileId, content, app, parameters, 120, !ConfigService.IsDev);
            }
            catch (Exception ex)
            {
                WxPayAPI.Log.Error("SendMsg", orderNo + " " + ex.Message);
            }
        }

        /// <summary>
        /// 根据订单号获取订单
        /// </summary>
        public Order GetOrderInfo(string orderNo)
        {
            // Returns null when no order has that number.
            return FirstOrDefault("where orderNo=@0", orderNo);
        }

        /// <summary>
        /// 根据订单号集合获取订单
        /// </summary>
        public List<Order> GetListByNo(List<string> orderNos)
        {
            // A null or empty list returns an empty result without querying, which also keeps the
            // IN list from being empty.
            if (orderNos == null || !orderNos.Any())
            {
                return new List<Order>();
            }
            return Query("where orderNo in (@nos)", new { nos = orderNos }).ToList();
        }

        /// <summary>
        /// 订单支付完成后清除该订单的推送记录
        /// </summary>
        public void CleanHistoryOrderMessage(string orderNo)
        {
            // Deletes every push record for the order, not just one.
            DbHelper.CurrentDb.Execute("delete from [PushOrderRecordLog] where orderNo=@0", orderNo);
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="shipperId">货主Id</param>
        /// <param name="orderNo">订单号</param>
        /// <param name="remark">取消原因</param>
        /// <returns>是否取消</returns>
        public bool CancelJobOrder(Guid shipperId, string orderNo, string remark)
        {
            // The update only matches an uncancelled order of that shipper, so a second call, or a
            // call with the wrong shipper, changes 0 rows and returns false. finishTime takes the
            // database clock.
            return Execute("update [Order] set cancelStatus=@0,CancelRemarks=@1,finishTime=GETDATE() where shipperId=@2 and orderNo=@3 and cancelStatus=0",
                (int)CancelStatus.系统取消, remark, shipperId, orderNo) > 0;
        }

        /// <summary>
        /// 设置订单位置
        /// </summary>
        public void SetOrderGeo(string orderNo, decimal lng, decimal lat)
        {
            // The key combines the dev flag with today's date as yyyyMMdd, so dev and production
            // data stay apart and each day has its own set.
            var key = string.Format("{0}:{1}:{2}", OrderGeoKey, ConfigService.IsDev, DateTime.Today.ToString("yyyyMMdd"));
            FreeRedisHelper._Instance.GeoAdd(key, lng, lat, orderNo);
            // Expiry is the next midnight. After that the key is gone, and today's lookups use a
            // new key anyway.
            RedisHelper.SetExpire(key, DateTime.Today.AddDays(1));
        }

        /// <summary>
        /// 获取附近50公里内当天的订单号
        /// </summary>
        public List<string> GetGeoOrderList(decimal lng, decimal lat)
        {
            var key = string.Format("{0}:{1}:{2}", OrderGeoKey, ConfigService.IsDev, DateTime.Today.ToString("yyyyMMdd"));
            // Reads only today's key, passes 50000 and 100 to the geo query, and keeps just the
            // member names, which are the order numbers.
            return FreeRedisHelper._Instance.GeoDist(key, lng, lat, 50000, 100).Select(t => t.member).ToList();
        }

        /// <summary>
        /// 抢单结果
        /// </summary>
        private SnapOrderResultInfoOutput MakeFormateInfo(Guid driverId, SnapOrderStatus status, string content, int orderTypes)
        {
            // Each call creates a fresh Id, and Title is the enum member's name.
            return new SnapOrderResultInfoOutput
            {
                Id = Guid.NewGuid(),
                DriverId = driverId,
                Title = status.ToString(),
                Content = content,
                StatusType = (int)status,
                CreateTime = DateTime.Now,
                OrderTypes = orderTypes
            };
        }

        /// <summary>
        /// 司机最近一次取消的订单
        /// </summary>
        public Order GetDriverPriorCancelStatus(string driverId)
        {
            // Among this driver's cancelled orders, it returns the newest by createTime, or null
            // if there is none.
            return FirstOrDefault("select top 1 * from [Order] where businessId=@0 and cancelStatus>0 order by createTime desc", driverId);
        }

        /// <summary>
        /// 近7天预约时间已过一天仍未完成的订单数
        /// </summary>
        public int GetDriverNearSevenDayFailOrder(string driverId)
        {
            // The status fragments start with a space because they are appended straight after
            // "and". This counts uncancelled orders created in the last 7 days whose bookTime is
            // more than 24 hours ago and whose status is still in an in-progress band.
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0 and cancelStatus=0 and createTime>=@1 and bookTime<@2 and" + WorkingStatusSql,
                driverId, DateTime.Now.AddDays(-7), DateTime.Now.AddDays(-1));
        }

        /// <summary>
        /// 司机当天抢到且未完成的订单
        /// </summary>
        public List<Order> GetDriverSnapNoFinishOrder(string driverId)
        {
            // "Today" starts at midnight and is measured by SnapOrderTime, not createTime.
            return Query("select * from [Order] where businessId=@0 and cancelStatus=0 and SnapOrderTime>=@1 and" + WorkingStatusSql, driverId, DateTime.Today).ToList();
        }

        /// <summary>
        /// 有包月会员的可接车型
        /// </summary>
        public List<int> GetMonthMemberCarList(Order order, UserBusiness driver, SortedSet<int> acceptCarTypeCodeList, IEnumerable<UserDriverJobCheck> driverAllJobList)
        {
            var result = new List<int>();
            // The driver's own carType counts when it is accepted and a VIP record exists for this
            // order type with endTime in the future.
            if (acceptCarTypeCodeList.Contains(driver.carType) &&
                ExecuteScalar<int>("select count(1) from [UserVIPSettingCorrelation] where userId=@0 and orderTypes=@1 and endTime>GETDATE()", driver.id, order.OrderTypes) > 0)
            {
                result.Add(driver.carType);
            }
            // Approved job checks add their codes when accepted. 壹平物流 orders use the second VIP
            // flag and end time, and all other order types use the first pair.
            result.AddRange(driverAllJobList.Where(t => t.status == (int)JobCheckStatus.CheckSuccess && acceptCarTypeCodeList.Contains(t.code)
                && (order.OrderTypes == (int)OrderType.壹平物流 ? t.isVipUser2 && t.endtime2 > DateTime.Now : t.isVipUser && t.endtime > DateTime.Now)).Select(t => t.code));
            // Distinct removes duplicates when the driver's carType also appears among the
            // job-check codes.
            return result.Distinct().ToList();
        }

        /// <summary>
        /// 有剩余次数会员的可接车型
        /// </summary>
        public List<int> GetNumMenberCarList(Order order, UserBusiness driver, SortedSet<int> acceptCarTypeCodeList, IEnumerable<UserDriverJobCheck> driverAllJobList)
        {
            var result = new List<int>();
            // Same shape as the monthly list, but it asks for a remaining free-snap count above 0.
            // 壹平物流 uses the second counter on both the driver and the job checks.
            if (acceptCarTypeCodeList.Contains(driver.carType) && (order.OrderTypes == (int)OrderType.壹平物流 ? driver.FreeSnapCount2 : driver.FreeSnapCount) > 0)
            {
                result.Add(driver.carType);
            }
            result.AddRange(driverAllJobList.Where(t => t.status == (int)JobCheckStatus.CheckSuccess && acceptCarTypeCodeList.Contains(t.code)
                && (order.OrderTypes == (int)OrderType.壹平物流 ? t.freeSnapCount2 : t.freeSnapCount) > 0).Select(t => t.code));
            return result.Distinct().ToList();
        }

        /// <summary>
        /// 师傅进行中且未支付完成的订单
        /// </summary>
        public List<Order> GetWorkerWorkingOrderNoPayList(string workerId)
        {
            // Status 30100 up to but not including 30700 covers worker orders not yet in the
            // finished 30700/30800 states.
            return Query("select * from [Order] where businessId=@0 and cancelStatus=0 and status>=30100 and status<30700", workerId).ToList();
        }

        /// <summary>
        /// 司机取消的订单数
        /// </summary>
        public int GetDriverCancelOrderCount(Guid driverId)
        {
            // Only cancelStatus 2 is counted, so other cancel states are excluded.
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0 and cancelStatus=2", driverId);
        }

        /// <summary>
        /// 师傅当天抢到的订单数
        /// </summary>
        public int GetWorkerTotalOrderByDayCount(string workerId)
        {
            // There is no cancelStatus filter, so cancelled orders snapped today count too.
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0 and SnapOrderTime>=@1", workerId, DateTime.Today);
        }

        /// <summary>
        /// 车辆类型相同且载重满足订单
        /// </summary>
        public bool CheckCarTypeAndCapatity(int carType, string capatity, int orderCarType, string orderCapatity)
        {
            // The car type must match exactly; the load is then checked separately.
            return carType == orderCarType && CheckCapatity(capatity, orderCapatity);
        }

        /// <summary>
        /// 载重满足订单要求(订单未填载重时都满足)
        /// </summary>
        public bool CheckCapatity(string capatity, string orderCapatity)
        {
            decimal need, have;
            // An order load that is missing, not numeric or not above 0 accepts any vehicle. For
            // example, "" or "0" returns true.
            if (!decimal.TryParse(orderCapatity, out need) || need <= 0)
            {
                return true;
            }
            // For example, load "2" against an order needing "1.5" is true, while "abc" is false
            // because it does not parse.
            return decimal.TryParse(capatity, out have) && have >= need;
        }

        /// <summary>
        /// 司机已完成的订单数
        /// </summary>
        public int GetDriverOrderCount(string driverId)
        {
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0 and cancelStatus=0 and" + FinishedStatusSql, driverId);
        }

        /// <summary>
        /// 司机本月完成的订单数
        /// </summary>
        public int GetDriverFinishedOrderListInTime(string driverId)
        {
            // The month begins on day 1 of the current month and is compared with createTime.
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0 and cancelStatus=0 and createTime>=@1 and" + FinishedStatusSql,
                driverId, new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1));
        }

        /// <summary>
        /// 司机抢到过的订单数
        /// </summary>
        public int GetDriverSnapOrderCount(string driverId)
        {
            // Counts every order ever assigned, including cancelled and unfinished ones.
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0", driverId);
        }

        /// <summary>
        /// 师傅已完成的订单数
        /// </summary>
        public int GetWorkerFinishOrderCount(string workerId)
        {
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0 and cancelStatus=0 and status>=30700", workerId);
        }

        /// <summary>
        /// 师傅本月签到(有服务开始时间)的订单数
        /// </summary>
        public int GetWorkerOrderByMonthCount(string workerId)
        {
            // serviceTime being set is what marks an order as checked in.
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0 and cancelStatus=0 and serviceTime is not null and createTime>=@1",
                workerId, new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1));
        }

        /// <summary>
        /// 师傅本月的订单数
        /// </summary>
        public int GetWorkerTotalOrderByMonthCount(string workerId)
        {
            return ExecuteScalar<int>("select count(1) from [Order] where businessId=@0 and cancelStatus=0 and createTime>=@1",
                workerId, new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1));
        }

        /// <summary>
        /// 好评(4星及以上)率不低于97%时师傅已完成的订单数，否则为0
        /// </summary>
        public int WorkerFinishedOrderAfter97(string workerId)
        {
            var total = ExecuteScalar<int>("select count(1) from [Comment] where driverId=@0", workerId);
            var good = ExecuteScalar<int>("select count(1) from [Comment] where driverId=@0 and star>=4", workerId);
            // The integer comparison avoids division. With 100 comments, 96 good gives 9600 <
            // 9700, so the result is 0, while 97 good passes. With no comments, the full finished
            // count is returned.
            if (total > 0 && good * 100 < total * 97)
            {
                return 0;
            }
            return GetWorkerFinishOrderCount(workerId);
        }

        /// <summary>
        /// 货主是否有已完成的订单
        /// </summary>
        public bool ShipperHasFinishedOrder(string shipperId)
        {
            // True as soon as one uncancelled order in a finished status exists for that shipper.
            return ExecuteScalar<int>("select count(1) from [Order] where shipperId=@0 and cancelStatus=0 and" + FinishedStatusSql, shipperId) > 0;
        }
    }
}

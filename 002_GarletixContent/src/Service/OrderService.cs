/*
 * Creates order records for three ordering paths and checks an order's review result over HTTP.
 * Each add method validates the city, the start address (and for drivers the end address) and the
 * shipper account, and fills an Order. Then, inside one database transaction, it inserts one
 * OrderItem per input address and then the Order itself; any failure aborts the transaction and
 * rethrows a wrapped exception. After commit, geo indexing runs outside the transaction, and the
 * used-worker path also sends a distance-based push, so their failures are only logged and never
 * undo the saved order. RunCheckReview asks CheckSetReview for the review result and, on true,
 * sends the matching no-pay push.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public partial class OrderService : ServiceBase<Order>
    {

        /// <summary>
        /// Records an order placed on behalf of a driver and returns a small JSON string carrying
        /// the order number and freight. userId must name an existing, unlocked shipper. driverid
        /// supplies the phone, id and name copied into the business fields.
        /// </summary>
        public string DriverAddOrder(string userId, DriverAddOrderInput input, string driverid)
        {
            if (string.IsNullOrEmpty(input.City))
            {
                throw new ObreliaExecptionExt("下单城市不为空");
            }

            // FirstOrDefault takes the first Start and the first End entry; a list missing either
            // type fails the checks below before anything is written.
            var from = input.Addresses.FirstOrDefault(m => m.Type == OrderAddressType.Start);
            var to = input.Addresses.FirstOrDefault(m => m.Type == OrderAddressType.End);
            // Title must have non-whitespace text, but Name may be empty; the address-merge step
            // below relies on Title being non-empty.
            if (from == null || from.Name == null || from.Title == null || from.Title.Trim() == "")
            {
                throw new ObreliaExecptionExt("起点不为空");
            }
            if (to == null || to.Name == null || to.Title == null || to.Title.Trim() == "")
            {
                throw new ObreliaExecptionExt("终点不为空");
            }

            Order model = new Order();
            #region 基础验证

            var sender = AppService.UserShipperService.GetById(userId);
            var driver = AppService.UserBusinessService.GetById(driverid);
            if (sender == null)
            {
                throw new ObreliaExecptionExt("用户不存在");
            }
            if (sender.isLock)
            {
                throw new ObreliaExecptionExt("您的帐号已被禁用");
            }
            model.TerminalType = input.TerminalType;

            #endregion 基础验证
            // Driver and worker orders generate their own number here, while AddUsedWorkerOrder
            // takes it from the caller.
            string orderNo = Utils.GetOrderNumber();
            // The area name comes from a lookup on the first Start address's coordinates; a null
            // or empty result falls back to the city the client sent.
            model.areaName = new PointHelper().GetRegeoByGaoDe(from.Lng, from.Lat);

            if (string.IsNullOrEmpty(model.areaName))
            {
                model.areaName = input.City;
            }
            model.shipperId = sender.id;
            // The driver's phone is stored as the shipper phone too, so both tel fields on the
            // order hold the same number.
            model.shipperTel = driver.tel;
            model.shipperName = "司机下单";
            model.businessId = driver.id;
            model.businessName = driver.name;
            model.businessTel = driver.tel;
            model.bookType = 3;
            model.OrderTypes = input.OrderTypes;
            model.carType = (int)input.CarType;

            model.Ip = DTRequest.GetIP();
            model.createTime = DateTime.Now;
            // A missing BookTime means "now". A time more than ten minutes in the past is reset:
            // with createTime 12:00, a bookTime of 11:45 gives 11:55 < 12:00 and is replaced,
            // while 11:55 gives 12:05 and is kept.
            model.bookTime = input.BookTime ?? DateTime.Now;
            if (model.bookTime.AddMinutes(10) < model.createTime)
            {
                model.bookTime = DateTime.Now;
            }

            // The initial status code depends only on OrderTypes: 2 gets 20601, and every other
            // value gets 10901.
            model.status = 10901;
            if (model.OrderTypes == 2)
            {
                model.status = 20601;
            }
            model.cancelStatus = 0;
            model.orderNo = orderNo;
            model.isPay = (int)PayTypes.None;

            // Name and Title are merged without repeating text. Name "Hilltop Road 5" with Title
            // "Hilltop" keeps Name. An empty Name always yields Title, because any string contains
            // "". When neither contains the other, a Name with four or more ';'-separated parts
            // (e.g. "a;b;c;d") goes after the Title; otherwise the Title follows the Name, as in
            // "East Gate Plaza".
            if (from.Name.Contains(from.Title))
            {
                model.startAddress = from.Name;
            }
            else if (from.Title.Contains(from.Name))
            {
                model.startAddress = from.Title;
            }
            else
            {
                if ((from.Name.Split(';').Length) > 3)
                {
                    model.startAddress = from.Title + " " + from.Name;
                }
                else
                {
                    model.startAddress = from.Name + " " + from.Title;
                }
            }

            // The same merge rule as the start address, applied to the first End entry.
            if (to.Name.Contains(to.Title))
            {
                model.endAddress = to.Name;
            }
            else if (to.Title.Contains(to.Name))
            {
                model.endAddress = to.Title;
            }
            else
            {
                if ((to.Name.Split(';').Length) > 3)
                {
                    model.endAddress = to.Title + " " + to.Name;
                }
                else
                {
                    model.endAddress = to.Name + " " + to.Title;
                }
            }
            model.Addresses = new List<OrderItem>();
            model.Packages = new List<OrderPackage>();

            try
            {
                // The address rows and the order row share this transaction, so a failure anywhere
                // in the block, including the price check, leaves no partial order behind.
                DbHelper.CurrentDb.BeginTransaction();
                int sortIndex = 0;
                foreach (OrderAddress it in input.Addresses)
                {
                    // SortId is 1-based and follows the input order of Addresses, whatever the
                    // address types.
                    sortIndex++;
                    var addr = new OrderItem();
                    addr.lat = it.Lat;
                    addr.lng = it.Lng;
                    addr.name = it.Name;
                    addr.type = (int)it.Type;
                    addr.orderNo = orderNo;
                    addr.title = it.Title;
                    addr.SortId = sortIndex;
                    // If several entries are typed Start, the order's coordinates come from the
                    // last one, while startAddress and areaName were taken from the first.
                    if (it.Type == OrderAddressType.Start)
                    {
                        model.lng = it.Lng;
                        model.lat = it.Lat;
                    }
                    addr.detailAddr = it.detailAddr;
                    addr.contactPerson = it.contactPerson;
                    addr.contactTel = it.contactTel;
                    DbHelper.CurrentDb.Insert(addr);
                    model.Addresses.Add(addr);
                }
                model.CanServicesPeopleCount = 0;
                model.CarCount = 1;
                model.needManual = 0;
                model.OrderTypes = input.OrderTypes;
                model.cancleTime = model.bookTime;
                model.IsSetCancleTime = false;
                // The price is checked only after the address rows are inserted. A zero or
                // negative price throws here, the catch rolls back, and the message reaches the
                // caller with the failure prefix added.
                if (input.OrderPrice <= 0)
                {
                    throw new ObreliaExecptionExt("金额有误");
                }
                // The whole client price becomes total, pay and work amount; freight, package and
                // manual amounts stay zero.
                model.totalAmount = input.OrderPrice;
                model.payAmount = input.OrderPrice;
                model.freight = 0;
                model.packageAmount = 0;
                model.manualPrice = 0;
                model.workAmount = input.OrderPrice;
                model.priceDetails = "";
                model.totalDistance = 0;

                DbHelper.CurrentDb.Insert(model);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back before logging, then rethrows as ObreliaExecptionExt with the
                // original stack trace kept in HelpLink.
                DbHelper.CurrentDb.AbortTransaction();
                WxPayAPI.Log.Debug(this.GetType().ToString(), "下单失败：\r\n" + ex.Message + ex.StackTrace, "");

                throw new ObreliaExecptionExt("下单失败：" + ex.Message) { HelpLink = ex.StackTrace };
            }
            try
            {
                // Runs after commit, so a failure here is logged and swallowed and the order stays
                // saved.
                SetOrderGeo(orderNo, model.lng, model.lat);
            }
            catch (Exception ex)
            {
                WxPayAPI.Log.Debug(this.GetType().ToString(), "下单后处理异常：\r\n" + ex.Message + ex.StackTrace, "");
            }
            // Built by concatenation, e.g. {"No":"<orderNo>","Freight":"0"}; freight is always
            // zero on this path.
            string result = "{\"No\":\"" + model.orderNo + "\",\"Freight\":\"" + model.freight.ToString() + "\"}";
            return result;
        }

        /// <summary>
        /// Worker-side counterpart of DriverAddOrder. Only a start address is required, the order
        /// type is forced to WorkOrder, and ShipperPrice supplies every amount.
        /// </summary>
        public string WorkerAddOrder(string userId, AddWorkerOrderInput input, string workerid)
        {
            if (string.IsNullOrEmpty(input.City))
            {
                throw new ObreliaExecptionExt("下单城市不为空");
            }

            var from = input.Addresses.FirstOrDefault(m => m.Type == OrderAddressType.Start);
            if (from == null || from.Name == null || from.Title == null || from.Title.Trim() == "")
            {
                throw new ObreliaExecptionExt("起点不为空");
            }

            Order model = new Order();
            #region 基础验证

            var sender = AppService.UserShipperService.GetById(userId);
            var worker = AppService.UserWorkerService.GetById(workerid);
            if (sender == null)
            {
                throw new ObreliaExecptionExt("用户不存在");
            }
            if (sender.isLock)
            {
                throw new ObreliaExecptionExt("您的帐号已被禁用");
            }
            model.TerminalType = input.TerminalType;

            #endregion 基础验证
            string orderNo = Utils.GetOrderNumber();
            // As for driver orders, the lookup uses the first Start entry's coordinates and falls
            // back to input.City.
            model.areaName = new PointHelper().GetRegeoByGaoDe(from.Lng, from.Lat);

            if (string.IsNullOrEmpty(model.areaName))
            {
                model.areaName = input.City;
            }
            model.shipperId = sender.id;
            model.shipperTel = worker.tel;
            model.shipperName = "工人下单";
            model.businessId = worker.id;
            model.businessName = worker.name;
            model.businessTel = worker.tel;
            model.bookType = 3;
            model.OrderTypes = (int)OrderTypes.WorkOrder;
            // The worker type is stored in the carType column for this order kind.
            model.carType = input.WorkerType;

            model.Ip = DTRequest.GetIP();
            model.createTime = DateTime.Now;
            model.bookTime = input.BookTime ?? DateTime.Now;
            if (model.bookTime.AddMinutes(10) < model.createTime)
            {
                model.bookTime = DateTime.Now;
            }

            // Worker orders always start at status 30601, whatever is in the input.
            model.status = 30601;
            model.cancelStatus = 0;
            model.orderNo = orderNo;
            model.isPay = (int)PayTypes.None;

            if (from.Name.Contains(from.Title))
            {
                model.startAddress = from.Name;
            }
            else if (from.Title.Contains(from.Name))
            {
                model.startAddress = from.Title;
            }
            else
            {
                if ((from.Name.Split(';').Length) > 3)
                {
                    model.startAddress = from.Title + " " + from.Name;
                }
                else
                {
                    model.startAddress = from.Name + " " + from.Title;
                }
            }
            model.Addresses = new List<OrderItem>();
            model.Packages = new List<OrderPackage>();

            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                int sortIndex = 0;
                // End and other address entries are still stored as OrderItem rows even though
                // only the start one was validated.
                foreach (OrderAddress it in input.Addresses)
                {
                    sortIndex++;
                    var addr = new OrderItem();
                    addr.lat = it.Lat;
                    addr.lng = it.Lng;
                    addr.name = it.Name;
                    addr.type = (int)it.Type;
                    addr.orderNo = orderNo;
                    addr.title = it.Title;
                    addr.SortId = sortIndex;
                    if (it.Type == OrderAddressType.Start)
                    {
                        model.lng = it.Lng;
                        model.lat = it.Lat;
                    }
                    addr.detailAddr = it.detailAddr;
                    addr.contactPerson = it.contactPerson;
                    addr.contactTel = it.contactTel;
                    DbHelper.CurrentDb.Insert(addr);
                    model.Addresses.Add(addr);
                }
                model.CanServicesPeopleCount = 0;
                model.CarCount = 1;
                model.needManual = 0;
                model.OrderTypes = (int)OrderTypes.WorkOrder;
                model.cancleTime = model.bookTime;
                model.IsSetCancleTime = false;
                // Validated inside the transaction like the driver path, so a bad price rolls back
                // the address rows already inserted.
                if (input.ShipperPrice <= 0)
                {
                    throw new ObreliaExecptionExt("金额有误");
                }
                model.totalAmount = input.ShipperPrice;
                model.payAmount = input.ShipperPrice;
                model.freight = 0;
                model.packageAmount = 0;
                model.manualPrice = 0;
                model.workAmount = input.ShipperPrice;
                model.priceDetails = "";
                model.totalDistance = 0;

                DbHelper.CurrentDb.Insert(model);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                WxPayAPI.Log.Debug(this.GetType().ToString(), "下单失败：\r\n" + ex.Message + ex.StackTrace, "");

                throw new ObreliaExecptionExt("下单失败：" + ex.Message) { HelpLink = ex.StackTrace };
            }
            try
            {
                SetOrderGeo(orderNo, model.lng, model.lat);
            }
            catch (Exception ex)
            {
                WxPayAPI.Log.Debug(this.GetType().ToString(), "下单后处理异常：\r\n" + ex.Message + ex.StackTrace, "");
            }
            // Same response shape as DriverAddOrder, with freight always "0".
            string result = "{\"No\":\"" + model.orderNo + "\",\"Freight\":\"" + model.freight.ToString() + "\"}";
            return result;
        }

        /// <summary>
        /// Creates a customer-placed worker order under a caller-supplied orderNo and returns that
        /// number. workerAmount sets total, pay, manual and initial prices, and detail is stored as
        /// the price breakdown.
        /// </summary>
        public string AddUsedWorkerOrder(string userId, AddUsedWorkerOrderInput input, decimal workerAmount, string orderNo, string detail, bool bargainOrder = false, string yzwMobile = "", int reviewStatus = 0, string reviewStatusMsg = "")
        {
            bargainOrder = false;
            if (string.IsNullOrEmpty(input.City))
            {
                throw new ObreliaExecptionExt("下单城市不为空");
            }

            #region 是否开放
            // The city must resolve through AreaService before any other check runs; otherwise the
            // order is refused.
            var ar = new AreaService().GetAreaByName(input.City);
            if (ar == null)
            {
                throw new ObreliaExecptionExt("该城市暂未开通,敬请期待");
            }

            #endregion


            var from = input.Addresses.FirstOrDefault(m => m.Type == Common.DTEnum.OrderAddressType.Start);
            if (from == null || from.Name == null || from.Title == null || from.Title.Trim() == "")
            {
                throw new ObreliaExecptionExt("服务地点不为空");
            }

            Order model = new Order();
            #region 基础验证

            var sender = AppService.UserShipperService.GetById(userId);
            if (sender == null)
            {
                throw new ObreliaExecptionExt("用户不存在");
            }
            // A shipper without a phone number cannot order, since the stored shipper phone is
            // what workers use to reach them.
            if (string.IsNullOrEmpty(sender.tel))
            {
                throw new ObreliaExecptionExt("请先绑定手机号，便于工人联系您！");
            }
            // A non-blank CompanyId marks the order with the Delphi user type and records the
            // company.
            if (!string.IsNullOrWhiteSpace(input.CompanyId))
            {
                model.orderUserType = (int)OrderUserType.Delphi;
                model.companyId = input.CompanyId;
            }
            model.TerminalType = input.TerminalType;

            #endregion 基础验证
            model.areaName = new PointHelper().GetRegeoByGaoDe(from.Lng, from.Lat);

            if (string.IsNullOrEmpty(model.areaName))
            {
                model.areaName = input.City;
            }
            // The two worker counts are computed for the resolved area name, not for input.City,
            // and are saved as they are at creation time.
            var checkedCountTemp = new UserWorkerService().GetCityWorkerCount2(model.areaName);
            var vipCountTemp = new UserWorkerService().GetCityWorkerCount3(model.areaName);
            model.checkedCount = checkedCountTemp;
            model.vipCount = vipCountTemp;
            model.valcity = input.ValCity;
            model.shipperId = sender.id;
            model.shipperTel = sender.tel;
            // A non-blank yzwMobile replaces the account phone as the order's contact number.
            if (!string.IsNullOrWhiteSpace(yzwMobile))
            {
                model.shipperTel = yzwMobile;
            }
            model.shipperName = sender.name;
            // The shipper's own SpecialWorkerId wins. Only when it is empty is the input id
            // parsed, and only that branch sets IsUsedWorkerOrder to 1. Guid.Parse throws on text
            // that is not a GUID, and because this sits outside the try block, that exception
            // reaches the caller without the failure prefix.
            if (sender.SpecialWorkerId != Guid.Empty)
            {
                model.SpecialBusinessId = sender.SpecialWorkerId;
            }
            else if (!string.IsNullOrWhiteSpace(input.SpecialworkerId))
            {
                model.SpecialBusinessId = Guid.Parse(input.SpecialworkerId);
                model.IsUsedWorkerOrder = 1;
            }

            model.carType = (int)CarTypes.Worker;

            model.Ip = DTRequest.GetIP();
            model.createTime = DateTime.Now;

            model.bookType = (int)Garletix.Common.DTEnum.BookTypies.Driving;
            model.bookTime = input.BookTime ?? DateTime.Now;
            // A past booking time is moved to now before the booking type is chosen.
            if (model.bookTime < DateTime.Now)
            {
                model.bookTime = DateTime.Now;

            }
            //预约时间小于2小时就为及时订单
            if (model.bookTime > DateTime.Now.AddHours(2))
            {
                model.bookType = (int)BookTypies.Book;
            }
            else
            {
                model.bookType = (int)BookTypies.Driving;
            }
            if (model.bookTime.AddMinutes(10) < model.createTime)
            {
                model.bookTime = DateTime.Now;
            }

            model.status = bargainOrder ? (int)OrderStatus.Confirming : (int)OrderStatus.Wait;
            model.cancelStatus = 0;
            model.orderNo = orderNo;
            model.isPay = (int)PayTypes.None;
            // Marked for manual handling, and the remarks text is copied into both remark fields.
            model.needManual = 1;
            model.remark = input.Remarks;
            model.remark2 = input.Remarks;
            model.reviewStatusMsg = reviewStatusMsg;
            model.reviewStatus = reviewStatus;

            if (from.Name.Contains(from.Title))
            {
                model.startAddress = from.Name;
            }
            else if (from.Title.Contains(from.Name))
            {
                model.startAddress = from.Title;
            }
            else
            {
                if ((from.Name.Split(';').Length) > 3)
                {
                    model.startAddress = from.Title + " " + from.Name;
                }
                else
                {
                    model.startAddress = from.Name + " " + from.Title;
                }
            }
            model.Addresses = new List<OrderItem>();
            model.Packages = new List<OrderPackage>();

            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                int sortIndex = 0;
                // Unlike the other two paths, these OrderItem rows carry no detail address or
                // contact fields.
                foreach (OrderAddress it in input.Addresses)
                {
                    sortIndex++;
                    var addr = new OrderItem();
                    addr.lat = it.Lat;
                    addr.lng = it.Lng;
                    addr.name = it.Name;
                    addr.type = (int)it.Type;
                    addr.orderNo = orderNo;
                    addr.title = it.Title;
                    addr.SortId = sortIndex;
                    if (it.Type == OrderAddressType.Start)
                    {
                        model.lng = it.Lng;
                        model.lat = it.Lat;
                    }

                    DbHelper.CurrentDb.Insert(addr);
                    model.Addresses.Add(addr);
                }
                // These counts differ from the driver and worker paths, which use 0 and 1.
                model.CanServicesPeopleCount = 1;
                model.CarCount = 3;
                model.OrderFeatureDic = input.OrderImgDic;
                model.OrderFeatureDic2 = input.OrderImgDic2;
                model.OrderTypes = (int)OrderTypes.WorkOrder;
                model.totalAmount = workerAmount;

                model.payAmount = workerAmount;
                model.freight = 0;
                model.PreAmount = 0m;
                model.packageAmount = bargainOrder ? 10 : 0;
                model.manualPrice = workerAmount;
                model.initOnePrice = workerAmount;
                // Here the price lives in manualPrice and initOnePrice, with workAmount zero,
                // which is the reverse of the other two paths.
                model.workAmount = 0;
                model.priceDetails = detail;
                model.totalDistance = 0;
                model.cancleTime = model.bookTime;
                model.IsSetCancleTime = false;
                model.AccepptDealPrice = true;
                // The shipper's order count is incremented and saved before the order row is
                // inserted, inside the same try block.
                sender.orderCount = sender.orderCount + 1;
                AppService.UserShipperService.Save(sender);

                DbHelper.CurrentDb.Insert(model);
                DbHelper.CurrentDb.CompleteTransaction();
                WxPayAPI.Log.Debug(this.GetType().ToString(), "生成订单", "");
            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                WxPayAPI.Log.Debug(this.GetType().ToString(), "下单失败：\r\n" + ex.Message + ex.StackTrace, "");

                throw new ObreliaExecptionExt("下单失败：" + ex.Message) { HelpLink = ex.StackTrace };
            }
            try
            {
                // The push runs only if SetOrderGeo succeeds; either failure is logged and
                // swallowed after the order is committed.
                SetOrderGeo(orderNo, model.lng, model.lat);
                PushWorkerOrderMsgByDistance(model.shipperId, model.orderNo, 0);
            }
            catch (Exception ex)
            {
                WxPayAPI.Log.Debug(this.GetType().ToString(), "下单后处理异常：\r\n" + ex.Message + ex.StackTrace, "");
            }
            return model.orderNo;
        }

        /// <summary>
        /// Chooses the review endpoint by environment, with the production one used when
        /// ConfigService.IsDev is false, and passes orderNo as a query parameter. When the review
        /// passes, ordertypes 3 gets the worker no-pay push and any other value gets the driver
        /// one. A false or failed check sends nothing.
        /// </summary>
        public void RunCheckReview(string orderNo, Guid shipperId, int ordertypes)
        {
            string url = "http://test.review.example/api/ObreliaOldOrder/CheckAndSetOrderReviewStatus?orderNo=" + orderNo;
            if (!ConfigService.IsDev)
            {
                url = "https://review.example/api/ObreliaOldOrder/CheckAndSetOrderReviewStatus?orderNo=" + orderNo;
            }
            bool passed = CheckSetReview(url);
            if (passed)
            {
                if (ordertypes == 3)
                {
                    PushNoPayPreWorkerOrderMsg(shipperId, orderNo, 0);
                }
                else
                {
                    PushNoPayPreDriverOrderMsg(shipperId, orderNo, 0);
                }
            }
        }

        /// <summary>
        /// Returns the boolean in the response's "data" field: true decodes as "True" and parses to
        /// true. Only WebException is caught and turned into false, so a missing "data" key,
        /// invalid JSON or a non-boolean value throws to the caller.
        /// </summary>
        public bool CheckSetReview(string url)
        {
            // ServicePointManager settings are process-wide, so this forces TLS 1.2 for every
            // later request in the process, not just this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (WebClient client = new WebClient())
            {
                try
                {
                    string json = client.DownloadString(url);
                    var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    return bool.Parse(result["data"].ToString());
                }
                catch (WebException ex)
                {
                    WxPayAPI.Log.Debug("审核结果异常：", ex.Message, "");
                    return false;
                }
            }
        }

    }
}

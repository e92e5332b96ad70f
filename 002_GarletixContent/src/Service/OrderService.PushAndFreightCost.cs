/*
 * Decides whether a shipper's order should be pushed to drivers for a given search round (rang),
 * picks the recipients, and sends a driver app push with a voice clip, a group robot message and
 * SMS. It also prices freight orders by distance. PushOrderMsgByDistance validates the order,
 * turns rang and the area/car-type push setting into a search radius, and gets recipients from
 * GetTargetUserList. It saves the round on the order, then hands off to PushOrderMsg, which builds
 * the text, audio and payload and logs each push batch. GetFeightOrderCost builds a timed track
 * from the input addresses and passes it to CalFreightCost, which sums segment distances and
 * applies the city's mileage price rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WxPayAPI;
using Garletix.Common;
using System.Data;
using Garletix.Repository;
using ThoughtWorks.QRCode.Codec;
using System.IO;
using Garletix.Common.Cyvaria;
using System.Security.Cryptography;
using Garletix.Common.Aliyun.OSS;
using static Garletix.Common.DTEnum;
using Garletix.Content.Dto;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public partial class OrderService : ServiceBase<Order>
    {
        /// <summary>
        /// Runs one push round for an order. rang selects the radius tier and is stored on the
        /// order. Missing or cancelled orders throw BybExecptionExt with codes 2001 and 2002.
        /// Orders that are already reviewed, not in a pushable state, or booked more than two hours
        /// in the past are left untouched, with no exception.
        /// </summary>
        public void PushOrderMsgByDistance(Guid shipperId, string orderNo, int rang)
        {
            // The lookup is scoped to the shipper, so an order number that belongs to another
            // shipper is reported as missing.
            var order = FirstOrDefault("where shipperId=@0 and orderNo=@1", shipperId, orderNo);
            Log.Debug("查询订单", orderNo);
            if (order == null)
            {
                throw new BybExecptionExt("订单不存在！", "2001");
            }
            // cancelStatus 1, 2 and 3 all stop the push with code 2002; only the wording differs
            // for 1.
            if (order.cancelStatus == 1)
            {
                throw new BybExecptionExt("货主取消订单！", "2002");
            }
            if (order.cancelStatus == 3)
            {
                throw new BybExecptionExt("订单已取消！", "2002");
            }
            if (order.cancelStatus == 2)
            {
                throw new BybExecptionExt("订单已取消！", "2002");
            }

            // reviewStatus above 1 ends the call silently, before anything is saved or sent.
            if (order.reviewStatus > 1)
            {
                return;
            }

            // Two states are pushable: status 0 for the moveHomeType use type, or status 20099 for
            // the orderType use type. Any other pairing falls through and does nothing.
            if ((order.status == 0 && order.OrderTypes == (int)CarUseType.moveHomeType) || (order.status == 20099 && order.OrderTypes == (int)CarUseType.orderType))
            {
                // Orders stay pushable until two hours after bookTime. For example, bookTime 10:00
                // is still pushed at 11:59 and skipped at 12:01.
                if (order.bookTime.AddHours(2) >= DateTime.Now)
                {
                    var isNormalCarGroup = false;
                    // Looks up the push setting by car type and area name; it may be null, which
                    // the radius and green channel logic below handle.
                    var pushSetting = this.GetPushAreaSettingByAreaIdAndCarType(order.carType, order.areaName);
                    // The radius comes from the setting's tier for this rang and is then widened
                    // from int to decimal for the user queries and the push log.
                    decimal distance = this.GetOrderPushDistance(pushSetting, rang);

                    // Without a push setting, the green channel is treated as closed.
                    var isOpenGreenChanel = pushSetting?.isOpenGreenChanel ?? false;
                    var targetUserList = this.GetTargetUserList(order, distance, rang, isOpenGreenChanel);
                    // The round is written to SystemOrder here and persisted by the Save below,
                    // before any message goes out.
                    order.SystemOrder = rang;
                    if (!isNormalCarGroup)
                    {
                        //特种车用车群消息发送
                        var specialCarGroup = new CarTypeGroupService().GetCarListByStatus(5);
                        // First finds the car groups returned for status 5, then the car type
                        // codes whose specialCarGroup is one of those group names. Those codes
                        // mark an order as special for the robot message.
                        var specialCarCode = DbHelper.CurrentDb.Fetch<CarTypeDictionary>($"select name,code from CarTypeDictionary where specialCarGroup in (@names)",
                           new { names= specialCarGroup.Select(t=>t.name).ToArray() });
                        // Only OrderTypes 2 qualifies, and only when the total is at least 300 or
                        // the car type is one of the special codes. For example, a 250 order with
                        // an ordinary car type sends nothing.
                        if (order.OrderTypes == 2 && (order.totalAmount >= Convert.ToDecimal(300) || specialCarCode.Any(t => t.code == order.carType)))
                        {
                            // The robot message lists area, time, service and billing type, car
                            // name, filtered start and end addresses and labour. The remark line
                            // is appended only when the remark is non-empty.
                            string dingMessage = $@"<font color=""comment"">勤劳的司机们，搬运帮来订单了，请火速打开【搬运帮司机端APP】抢单！</font>
<font color=""comment"">订单区域：</font><font>{order.areaName}</font>
<font color=""comment"">搬运时间：</font><font>{order.bookTime.ToString("yyyy-MM-dd HH:mm")}</font>
<font color=""comment"">服务类型：</font><font>{(order.OrderTypes == 1 ? "搬家订单" : "用车订单")}</font>
<font color=""comment"">计费类型：</font><font>{(order.OrderTypes == 2 && order.MoveHomeType != 2 ? "里程计费" : order.MoveHomeType == 0 ? "计时订单" : order.MoveHomeType == 1 ? "计量订单" : "客户出价")}</font>
<font color=""comment"">用车类型：</font><font>{new CarTypeDictionaryService().GetModelByCarCode(order.carType.ToString())?.name}</font>
<font color=""comment"">服务起点：</font><font>{Utils.FilterAddress(order.startAddress)}</font>
<font color=""comment"">服务终点：</font><font>{Utils.FilterAddress(order.endAddress)}</font>
<font color=""comment"">需要人工：</font><font>{(order.CanServicesPeopleCount == 0 ? "不需要人工" : $"{order.CanServicesPeopleCount.ToString()}人")}</font>
<font color=""comment"">订单区域：</font><font>{order.areaName}</font>
";
                            if (!string.IsNullOrEmpty(order.remark))
                            {
                                dingMessage += $@"
<font color=""comment"">其它要求：</font><font>{order.remark}</font>
";
                            }
                            dingMessage += $"\n备注：司机端下载链接：http://app-download.example/nT（可转发给司机）";
                            dingMessage += $"活动：1、天天抢红包，天天都有，操作：司机端-福利-天天抢红包；";
                            dingMessage += $"2、拉司机注册得红包，最大58元，拉得多，得的多，操作：司机端-福利-拉工人司机领现金;";
                            // Sends the assembled text through the group robot helper with the
                            // configured key.
                            WeWorkHelper.SendRoobotMsg(dingMessage, "YOUR_WEWORK_ROBOT_KEY");
                        }
                    }

                    // Saving before the push means SystemOrder reflects this round even if the
                    // push below throws.
                    Save(order);
                    // snapDriverIds holds comma-separated driver ids. Only the first one is
                    // excluded from this push, because the inline note says it was already pushed.
                    // For example, "a,b" removes driver a and keeps b.
                    if (string.IsNullOrEmpty(order.snapDriverIds))
                    {
                        this.PushOrderMsg(targetUserList, order, distance, rang, isOpenGreenChanel);
                    }
                    else
                    {
                        var driverid = order.snapDriverIds.Split(',')[0].ToGuid();//第一个司机推送过了
                        this.PushOrderMsg(targetUserList.Where(a => a.id != driverid).ToList(), order, distance, rang, isOpenGreenChanel);
                    }

                    //短信推送
                    if (rang == 1 && !ConfigService.IsDev && order.OrderTypes <= 2)
                    {
                        try
                        {
                            // The SMS list is picked by city and car type only. The distance
                            // passed in is not used by that query.
                            var smsUsers = this.GetSmsDriverList(order, distance, 0, false);
                            // Keeps drivers whose HeartWorkTime falls within the last 12 months
                            // and de-duplicates phone numbers, so a driver listed twice gets one
                            // SMS.
                            var mobileList = smsUsers.Where(p => p.HeartWorkTime >= DateTime.Now.AddMonths(-12)).Select(p => p.tel).Distinct().ToArray();

                            // The SMS carries only the car type name, or null when the code has no
                            // dictionary entry.
                            var result = new ZhuTongSms().SendDriverOrderSms(new CarTypeDictionaryService().GetModelByCarCode(order.carType.ToString())?.name,mobileList);

                        }
                        catch (Exception)
                        {
                            // Any SMS failure is logged and swallowed, so the push already sent
                            // stands and the method returns normally.
                            Log.Debug("短信发送失败", order.orderNo + "短信发送失败");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses recipients in order of precedence. The order's own SpecialBusinessId comes
        /// first, then the shipper's SpecialBusinessId when it is not Guid.Empty, and otherwise a
        /// search by area, car type, booking type, position, radius, time, labour need, round and
        /// green channel.
        /// </summary>
        private List<UserBusiness> GetTargetUserList(Order order, decimal distance, int rang, bool isOpenGreenChanel)
        {
            var targetUserList = new List<UserBusiness>();

            // The shipper is loaded even when the order's own special business id decides the
            // result.
            var shippermodel = new UserShipperService().GetById(order.shipperId.ToString());
            if (order.SpecialBusinessId.HasValue)
            {
                targetUserList = new UserBusinessService().GetAllowPushOrderDriverListById(new List<string>()
                {
                    order.SpecialBusinessId.Value.ToString()
                }, order.orderNo);
            }
            else if (shippermodel.SpecialBusinessId != Guid.Empty)
            {
                targetUserList = new UserBusinessService().GetAllowPushOrderDriverListById(new List<string>()
                {
                    shippermodel.SpecialBusinessId.ToString()
                }, order.orderNo);
            }
            else
            {
                // This is the only branch that uses distance, rang and isOpenGreenChanel; the two
                // special business branches ignore them.
                targetUserList = new UserBusinessService().GetAllowPushOrderDriverListByLeavelNew(order.OrderTypes, order.areaName, order.carType, order.bookType, order.lng, order.lat, distance, order.bookTime, order.needManual, rang, order.orderNo, isOpenGreenChanel);
            }
            return targetUserList;
        }

        /// <summary>
        /// Returns drivers with baseinfostatus above 0 in the order's city and car type whose
        /// HeartWorkTime is within the last 360 days. Only the order is read; the other parameters
        /// do not affect the query.
        /// </summary>
        private List<UserBusiness> GetSmsDriverList(Order order, decimal distance, int rang, bool isOpenGreenChanel)
        {
            var targetUserList = new List<UserBusiness>();
            var sql = $@"select * from UserBusiness where baseinfostatus > 0 and city = @0 and carType = @1   and HeartWorkTime> getdate() - {360}";
            return Query<UserBusiness>(sql, order.areaName, order.carType).ToList();
        }

        /// <summary>
        /// Thin public wrapper over CarPushAreaSettingService. It returns null when no setting
        /// matches.
        /// </summary>
        public CarPushAreaSetting GetPushAreaSettingByAreaIdAndCarType(int carType, string area)
        {
            var pushSetting = new CarPushAreaSettingService().GetModelByAreaIdAndCarTypeId(carType, area);
            return pushSetting;
        }

        /// <summary>
        /// Worker counterpart; the value named carType is passed as the worker code.
        /// </summary>
        private WorkerPushAreaSetting GetPushAreaSettingByAreaIdAndWorkerType(int carType, string area)
        {
            var pushSetting = new WorkerPushAreaSettingService().GetModelByAreaIdAndWorkerCodeId(carType, area);
            return pushSetting;
        }

        /// <summary>
        /// Maps rang to a kilometre tier of the setting: 0 gives firstKilometers, 1 gives
        /// secondKilometers, and 2 or 3 give thridKilometers. Any other rang keeps the default 20.
        /// </summary>
        private int GetOrderPushDistance(CarPushAreaSetting pushSetting, int rang)
        {
            int distance = 20;
            if (rang == 0)
            {
                // With a null setting the null converts to 0, so rounds 0 to 3 get a radius of 0
                // rather than the default.
                distance = Convert.ToInt32(pushSetting?.firstKilometers);
            }
            else if (rang == 1)
            {
                distance = Convert.ToInt32(pushSetting?.secondKilometers);
            }
            else if (rang == 2 || rang == 3)
            {
                distance = Convert.ToInt32(pushSetting?.thridKilometers);
            }

            return distance;
        }

        /// <summary>
        /// Same rang-to-tier mapping as GetOrderPushDistance, read from the worker push setting; a
        /// null setting again yields 0 for rounds 0 to 3.
        /// </summary>
        private int GetWorkerOrderPushDistance(WorkerPushAreaSetting pushSetting, int rang)
        {
            int distance = 20;
            if (rang == 0)
            {
                distance = Convert.ToInt32(pushSetting?.firstKilometers);
            }
            else if (rang == 1)
            {
                distance = Convert.ToInt32(pushSetting?.secondKilometers);
            }
            else if (rang == 2 || rang == 3)
            {
                distance = Convert.ToInt32(pushSetting?.thridKilometers);

            }

            return distance;
        }

        /// <summary>
        /// Fixed radius table keyed by booking type, car type and round. It does not consult any
        /// push setting.
        /// </summary>
        private int GetOrderPushDistance(CarType carType, BookType bookType, int rang)
        {
            // -1 marks an open radius; any round not listed in a branch keeps it and ends up as
            // 40.
            var distance = -1;
            switch (bookType)
            {
                case BookType.now:
                    if (carType == CarType.metercar)
                    {
                        if (rang == 0)
                        {
                            distance = 15;
                        }
                        else if (rang == 1)
                        {
                            distance = 30;
                        }
                        else if (rang == 2)
                        {
                            distance = -1;
                        }
                    }
                    else
                    {
                        if (rang == 0)
                        {
                            distance = 10;
                        }
                        else if (rang == 1)
                        {
                            distance = 25;
                        }
                        else if (rang == 2)
                        {
                            distance = 40;
                        }
                        else if (rang == 3)
                        {
                            distance = -1;
                        }
                    }


                    break;
                case BookType.book:
                    if (carType == CarType.metercar)
                    {
                        if (rang == 0)
                        {
                            distance = 20;
                        }
                        else if (rang == 1)
                        {
                            distance = 30;
                        }
                        else if (rang == 2)
                        {
                            distance = -1;
                        }
                    }
                    else
                    {
                        if (rang == 0)
                        {
                            distance = 15;
                        }
                        else if (rang == 1)
                        {
                            distance = 25;
                        }
                        else if (rang == 2)
                        {
                            distance = -1;
                        }
                    }

                    break;
                default:
                    // Booking types other than now and book are rejected.
                    throw new ArgumentOutOfRangeException("bookType", bookType, null);
            }
            // Every open or unmatched round becomes 40 km. For example, book with a non-meter car
            // at rang 2 gives 40, and now with a meter car at rang 3 also gives 40.
            if (distance == -1)
            {
                distance = 40;
            }
            return distance;
        }

        /// <summary>
        /// Builds the driver push for one round and sends it to every distinct device id among
        /// targetUserList. Each batch gets a record with the radius and round. Any error outside
        /// the audio and logging blocks is logged and rethrown to the caller.
        /// </summary>
        public void PushOrderMsg(List<UserBusiness> targetUserList, Order order, decimal distance, int rang = 0, bool isOpenGreenChanel = false)
        {
            try
            {
                // Repeats the review check because this public method can be called without going
                // through PushOrderMsgByDistance.
                if (order.reviewStatus > 1)
                {
                    return;
                }

                Dictionary<string, object> extras = new Dictionary<string, object>();
                extras.Add("orderNo", order.orderNo);
                // bookType 1 maps to "5" and anything else to "6"; the same code is sent as both
                // type and soundType.
                var type = order.bookType == 1 ? "5" : "6";

                extras.Add("type", type);
                extras.Add("soundType", type);
                extras.Add("rang", rang.ToString());
                extras.Add("startAddress", order.startAddress);
                extras.Add("endAddress", order.endAddress);
                // The spoken and displayed text is built as: real-time or reserved, car name,
                // service tip, then distance and price, route and labour.
                String msg = "搬运帮，";
                String tip = "";
                if (order.OrderTypes == (int)CarUseType.moveHomeType)
                {
                    tip = "搬家";
                }
                else if (order.OrderTypes == (int)CarUseType.orderType)
                {
                    tip = "货运";
                }

                if (order.MoveHomeType == 1)
                {
                    tip = tip + "计量";
                }
                else if (order.MoveHomeType == 2)
                {
                    tip = tip + "用户出价";
                }
                else
                {
                    tip = tip + "计时";
                }
                var carModel = new CarTypeDictionaryService().GetModelByCarCode(order.carType.ToString());
                var carTypeText = "";
                if (carModel != null)
                {
                    carTypeText = carModel.name;
                }
                if (order.bookType == 1)
                {
                    msg += "实时" + carTypeText + tip + "订单，";
                }
                else
                {
                    // Reserved orders append month, day and hour, ending in 整 on the hour. For
                    // example, 3 May 14:00 renders 5月3日14点整 and 14:05 renders 14点5分.
                    msg += "预约" + carTypeText + tip + "订单，" + order.bookTime.Month.ToString() + "月" + order.bookTime.Day.ToString() + "日" + order.bookTime.Hour.ToString() + "点" + (order.bookTime.Minute == 0 ? "整" : order.bookTime.Minute.ToString() + "分");
                }
                if (order.startAddress != null && order.startAddress.Trim() != "")
                {
                    // The distance is mentioned only above 0.1 km; otherwise only the price and
                    // start are given. Both are skipped when the start address is blank.
                    if (order.totalDistance > Convert.ToDecimal(0.1))
                    {
                        msg += "预估距离为" + order.totalDistance.ToString() + "公里,预估价格为" + order.totalAmount.ToString() + ",从 " + order.startAddress;
                    }
                    else
                    {
                        msg += "预估价格为" + order.totalAmount.ToString() + ",从 " + order.startAddress;
                    }
                }

                if (order.endAddress != null && order.endAddress.Trim() != "")
                {
                    msg += " 到 " + order.endAddress;
                }
                // Labour text is added when needManual is 1 and manualPrice is not 0.1. It also
                // mentions large items when Packages has entries.
                if (order.needManual == 1 && order.manualPrice != Convert.ToDecimal(0.1))
                {
                    if (order.Packages == null || order.Packages.Count < 1)
                        msg += "需要" + order.CanServicesPeopleCount.ToString() + "个人工";
                    else
                        msg += "需要" + order.CanServicesPeopleCount.ToString() + "个人工,有大件物品";
                }

                // Audio is keyed by order number, so later rounds reuse the clip stored by an
                // earlier round instead of generating it again.
                try
                {
                    var fileName = $"/order/audio/{order.orderNo}.wav";
                    byte[] content = new AliyunOSSHelper(ConfigService.IsDev).GetObject(fileName);
                    if (content == null || content.Length == 0)
                    {
                        // Only when OSS returns nothing is a clip produced by
                        // KdxfHelper.CreateMedia from msg.
                        content = KdxfHelper.CreateMedia(msg);
                    }
                    using (MemoryStream ms = new MemoryStream(content))
                    {
                        // The clip is uploaded again even when it was just fetched. The URL is
                        // added whatever PutObject returns.
                        bool isSuccess = new AliyunOSSHelper(ConfigService.IsDev).PutObject(ms, fileName);
                        var audioUrl = $"https://media-storage.example{fileName}";
                        extras.Add("audioUrl", audioUrl);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(GetType().Name, "播报语音生成失败：" + ex.Message + Environment.NewLine + ex.StackTrace);
                    // On any audio error the push still goes out, with an empty audioUrl, so the
                    // payload always carries that key.
                    extras.Add("audioUrl", string.Empty);
                }

                extras.Add("msg", msg);
                extras.Add("pushTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // Blank and null mobileIds are dropped and duplicates removed, so a device shared
                // by two drivers receives one push.
                var clientIds = targetUserList.Where(p => p.mobileId != "" && p.mobileId != null).Select(p => p.mobileId).Distinct().ToArray();
                // JpushFilter splits the ids into groups; each group is sent and logged separately
                // below.
                var itemIds = new JpushFilter().GetPushItemList(clientIds);
                foreach (var ids in itemIds)
                {
                    var flag = true;
                    long delayTime = 1200;

                    // Outside dev the flag is true and it is false in dev; every batch uses the
                    // same 1200 delay.
                    if (ConfigService.IsDev)
                    {
                        flag = false;
                    }

                    Garletix.Common.Jpush.PusnMessageToMore(ids, "搬运帮来订单啦", "2", extras, delayTime, flag);

                    // A failure writing the record is logged at debug level and does not stop the
                    // remaining batches.
                    try
                    {
                        // The record stores the group size and ids joined with "','", with the
                        // area name in remorks.
                        var pushOrderLog = new PushOrderRecordLog()
                        {
                            orderNo = order.orderNo,
                            distance = distance,
                            range = rang,
                            targetCount = ids.Count(),
                            userIds = String.Join("','", ids),
                            remorks = order.areaName,
                            createTime = DateTime.Now
                        };
                        new PushOrderRecordLogService().Add(pushOrderLog);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug("推送异常", ex.Message + "\r\n" + ex.StackTrace);
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors from building or sending the push are logged and rethrown, so
                // PushOrderMsgByDistance also fails after its Save.
                Log.Error("OrderServices", "推送订单错误:" + exception.Message + "error:" + exception.StackTrace);
                throw exception;
            }
        }

        /// <summary>
        /// 计算货运订单价格
        /// </summary>
        /// <param name="input"></param>
        /// <param name="ordertypes">搬运服务类型 1搬家 2货运</param>
        /// <param name="userid">用户标识</param>
        /// <returns></returns>
        /// <exception cref="BybExecptionExt"></exception>
        public OrderChargeOutput GetFeightOrderCost(GetOrderChargeInput input, string userid = "", int ordertypes = (int)CarUseType.moveHomeType)
        {
            // City is required because the price rule is looked up by city and car type.
            if (string.IsNullOrEmpty(input.City))
            {
                throw new BybExecptionExt("下单城市不为空");
            }
            // Without a rule for this car type and city the quote is refused.
            var areaPriceRule = new CarTypePricetblService().GetModelByCityAndCode((int)input.CarType, input.City);
            if (areaPriceRule == null)
            {
                throw new BybExecptionExt("该地区暂未开通价格策略");
            }

            //起点
            var orderStartAddress = input.Addresses.FirstOrDefault(m => m.Type == OrderAddressType.start);
            //卸货点
            var orderPassAddresses = input.Addresses.Where(m => m.Type == OrderAddressType.passing);
            //终点
            var orderEndAddress = input.Addresses.FirstOrDefault(m => m.Type == OrderAddressType.end);
            if (orderStartAddress == null)
            {
                throw new BybExecptionExt("起点不为空");
            }
            if (orderEndAddress == null)
            {
                // With no end address the last passing point, or the start if there is none, is
                // used as the end; the repeated point is removed when the distance is worked out.
                orderEndAddress = orderPassAddresses.LastOrDefault() ?? input.Addresses.FirstOrDefault(m => m.Type == OrderAddressType.start);
            }

            //计算行驶轨迹
            var RunningTrack = new List<OrderLocation>();

            // The track is start, passing points, then end. Timestamps are now, one extra second
            // per passing point, and now plus one minute, which keeps them in route order for up
            // to 59 passing points.
            RunningTrack.Add(new OrderLocation()
            {
                insertTime = DateTime.Now,
                lat = orderStartAddress.Lat,
                lng = orderStartAddress.Lng,
            });

            var addinTime = 0;

            if (orderPassAddresses != null)
            {
                foreach (var pass in orderPassAddresses)
                {
                    // addinTime ends up as the number of passing points and is passed on as
                    // stopcount.
                    addinTime++;
                    RunningTrack.Add(new OrderLocation()
                    {
                        insertTime = DateTime.Now.AddSeconds(addinTime),
                        lat = pass.Lat,
                        lng = pass.Lng,
                    });
                }
            }
            RunningTrack.Add(new OrderLocation()
            {
                insertTime = DateTime.Now.AddMinutes(1),
                lat = orderEndAddress.Lat,
                lng = orderEndAddress.Lng,
            });

            //计算小件
            var Packages = new List<OrderPackage>();

            // No packages, no preset distance, no stop flag and no extra work amount are passed;
            // isNeedDriver selects the labour label, and minValue/maxValue set the price range.
            var cost = CalFreightCost(
                    areaPriceRule,
                    RunningTrack,
                    Packages,
                    input.isNeedDriver,
                    input.minValue,
                    input.maxValue,
                    0,
                    false,
                    input.CarCount,
                    0, userid, ordertypes, addinTime, input.needInvoice);
            return cost;
        }

        /// <summary>
        /// Prices a freight trip. It sums segment distances along the track, rounds to 0.1 km, and
        /// applies the start mileage price plus a per-km charge beyond it, times carCount. The min
        /// and max labour values are added to give the low and high price, with 9% optionally added
        /// for an invoice. Human-readable lines are collected in PriceDetails.
        /// </summary>
        OrderChargeOutput CalFreightCost(CarTypePricetbl areaPriceRule,
            List<OrderLocation> RunningTrack,
            List<OrderPackage> Packages,
             int NeedManual,
            decimal minvalue,
            decimal maxvalue,
            decimal totalDistances = 0,
             bool HasStopAdress = false,
             int carCount = 1,
             decimal otherWorkAmount = 0, string userid = "",
             int orderTypes = (int)CarUseType.moveHomeType,
             int stopcount = 0,
             int needInvoice = 0
             )
        {

            //计价明细
            var PricDetails = new Dictionary<string, string>();


            //总的距离
            decimal totalDistance = 0;
            //去掉行驶轨迹相邻重复的点
            RunningTrack = RunningTrack.Where((p, i) => i == 0 || p.lat != RunningTrack[i - 1].lat || p.lng != RunningTrack[i - 1].lng).ToList();
            //根据时间顺序排序
            RunningTrack.OrderBy(p => p.insertTime).ToList();
            // Distances are summed in metres, segment by segment, between consecutive track points
            // after the repeated points are removed. For example, start A, pass B and end B gives
            // one segment A to B.
            var pointHelper = new PointHelper();
            for (int i = 0; i < RunningTrack.Count - 1; i++)
            {
                var temp = 0m;
                try
                {
                    // GaoDe distance is tried first; on any exception the segment falls back to
                    // PointHelper.GetDistance.
                    temp = Convert.ToDecimal(pointHelper.GetDistanceByGaoDe(RunningTrack[i].lng, RunningTrack[i].lat, RunningTrack[i + 1].lng,
                        RunningTrack[i + 1].lat));

                }
                catch
                {
                    temp = decimal.Parse(pointHelper.GetDistance(RunningTrack[i].lat, RunningTrack[i].lng, RunningTrack[i + 1].lat,
                        RunningTrack[i + 1].lng).ToString() ?? "");
                }
                totalDistance = totalDistance + temp;
            }
            // 高德四舍五入到小数点后一位，并转化为千米
            totalDistance = Math.Round(Convert.ToDecimal(totalDistance / Convert.ToDecimal(1000)), 1);
            //开始计算价格
            decimal distance = 0;//配送距离
            // The metre total is divided by 1000 and rounded to one decimal with Math.Round's
            // default to-even rule. For example, 12,345 m gives 12.3 km and 12,250 m gives 12.2
            // km.
            distance = totalDistance;

            #region 里程
            // These hold the start and over-mileage figures copied onto the output, separate from
            // the running StartPrice total below.
            decimal startPrice = 0;//起步价格
            decimal overStartPrice = 0;//超里程价格
            string startPriceStr = "";//起步价规则
            string overStartPriceStr = "";//超里程价格规则


            if (HasStopAdress)
            {
                distance = distance > totalDistance ? distance : totalDistance;
            }
            //起步价
            decimal StartPrice = 0;
            // The start mileage text is reused in several detail labels.
            string distanceStr = areaPriceRule.startMileage.ToString();

            // At or under the start mileage only the flat start price applies. For example, 5 km
            // on a 5 km rule costs exactly startMileagePrice.
            if (distance <= areaPriceRule.startMileage)
            {
                //起步费
                StartPrice = areaPriceRule.startMileagePrice;
                // The "#" format rounds to a whole number for display and renders 0 as an empty
                // string, so a zero price shows just ￥.
                PricDetails.Add("起步价(含" + distanceStr + "公里)", "￥" + StartPrice.ToString("#"));

                // For more than one car, a count line and a total equal to the per-car price times
                // carCount are added.
                if (carCount > 1)
                {
                    PricDetails.Add("车辆数量", carCount.ToString() + "辆");

                    PricDetails.Add("总里程费(含" + distanceStr + "公里)", "￥" + (StartPrice * carCount).ToString("#"));
                }
            }
            else
            {
                //起步费
                StartPrice = areaPriceRule.startMileagePrice;

                PricDetails.Add("起步价(含" + distanceStr + "公里)", "￥" + StartPrice.ToString("#"));

                //计算超出里程费
                decimal StartPrice2 = 0;

                // Over-mileage price = excess km × per-km price. For example, start 5 km at 100
                // and 4/km over, with 12.3 km, gives 7.3 × 4 = 29.2, so StartPrice becomes 129.2.
                StartPrice2 = (distance - areaPriceRule.startMileage) * (areaPriceRule.overStartMileagePrice);

                StartPrice = StartPrice + StartPrice2;
                overStartPrice = StartPrice2;
                // The excess is formatted with one decimal, for example "7.3公里"; it stays empty
                // when within the start mileage.
                overStartPriceStr = (distance - areaPriceRule.startMileage).ToString("#0.0") + "公里";
                PricDetails.Add("超里程(超出" + (distance - areaPriceRule.startMileage).ToString("#0.0") + "公里)x" + (areaPriceRule.overStartMileagePrice).ToString("#") + "元/公里", "￥" + StartPrice2.ToString("#"));

                if (carCount > 1)
                {
                    PricDetails.Add("车辆数量", carCount.ToString() + "辆");

                    PricDetails.Add("总里程费(超" + distanceStr + "公里)", "￥" + (StartPrice * carCount).ToString("#"));
                }
            }
            startPriceStr = "含" + distanceStr + "公里";
            startPrice = areaPriceRule.startMileagePrice;
            #endregion

            // floorPrice is never changed from 0 here, so FloorPrice is always reported as 0.
            var floorPrice = 0m;

            //工人价格
            if (NeedManual > 0)
            {
                // NeedManual 1, 2 and 3 add differently labelled min~max labour lines. Other
                // values add no line, but minvalue and maxvalue still enter the prices below.
                if (NeedManual == 1)
                {
                    PricDetails.Add("司机协助搬运", "￥" + minvalue.ToString("#") + "~" + maxvalue.ToString("#"));
                }
                else if (NeedManual == 2)
                {
                    PricDetails.Add("司机全程搬运", "￥" + minvalue.ToString("#") + "~" + maxvalue.ToString("#"));
                }
                else if (NeedManual == 3)
                {
                    PricDetails.Add("司机搭把手", "￥" + minvalue.ToString("#") + "~" + maxvalue.ToString("#"));
                }
            }


            var output = new OrderChargeOutput();

            //总价格(四舍五入到整数)
            var orderCost = Math.Round((StartPrice) * carCount + floorPrice + otherWorkAmount, MidpointRounding.AwayFromZero);
            var DiscountPrice = 0m;


            // The low price is (mileage price + minvalue) × carCount. For example, (129.2 + 50) ×
            // 2 = 358.4.
            output.Price = (StartPrice + minvalue) * carCount;
            if (needInvoice == 1)
            {
                // With needInvoice 1 the low price gains 9%. For example, 358.4 × 0.09 = 32.256,
                // giving 390.656, and the detail shows ￥32.
                var taxing = ((decimal).09) * output.Price;
                output.Price = output.Price + taxing;
                PricDetails.Add("增值税发票", "￥" + taxing.ToString("#"));
            }

            output.Distance = distance;
            // Freight is the mileage part only, with no labour or tax.
            output.Freight = StartPrice * carCount;
            // The high price uses maxvalue and never includes the invoice tax.
            output.ManualPrice = (StartPrice + maxvalue) * carCount;
            // PackPrice is the midpoint of the high price and the low price. The low price
            // includes tax when an invoice was requested.
            output.PackPrice = ((output.ManualPrice + output.Price) * (decimal)0.5);
            output.DiscountPrice = DiscountPrice;


            output.PriceDetails = PricDetails;
            output.PeopleNumPackageId = "10000000-F8CA-4CD5-A0F2-63AB9F8BB48B".ToLower();
            output.CarNumPackageId = "20000000-F8CA-4CD5-A0F2-63AB9F8BB48B";
            output.StartPrice = startPrice;
            output.StartPriceStr = startPriceStr;
            output.OverStartPrice = overStartPrice;
            // A trip within the start mileage reports "0公里" instead of an empty over-mileage
            // string.
            output.OverStartPriceStr = string.IsNullOrEmpty(overStartPriceStr) ? "0公里" : overStartPriceStr;
            output.FloorPrice = floorPrice;
            output.StopCount = stopcount;

            return output;
        }
    }
}

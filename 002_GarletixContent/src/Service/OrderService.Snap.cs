/*
 * Handles a driver's attempt to grab a posted order, which the code calls a snap. AddSnapDriver
 * checks the driver's account, review and block state, the order's state, and the driver's open
 * work, payment and membership, in that order. The first failed check either returns a coded
 * SnapOrderStatus result or throws BybExecptionExt. If every check passes, it scores the driver
 * and inserts a SnapOrderTbl row. It then re-reads the order and reports success unless another
 * driver already holds it. GetAcceptCarTypeCodeList supplies the set of car type codes the driver
 * may use for the order, and AddSnapDriver treats an empty set as a vehicle mismatch.
 */
using AlipaySDKNet;
using Aliyun.Acs.Core.Exceptions;
using Aliyun.Acs.Dyplsapi.Model.V20170525;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Web;
using Garletix.Common;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Content.Service.Ext;
using Garletix.Repository;
using WxPayAPI;
namespace Garletix.Content.Service
{
    public partial class OrderService : ServiceBase<Model.Order>
    {
        /// <summary>
        /// 抢单
        /// </summary>
        /// <param name="driverId"></param>
        /// <param name="orderNo"></param>
        /// <param name="distance">距离，单位米</param>
        /// <returns></returns>
        public SnapOrderResultInfoOutput AddSnapDriver(string driverId, string orderNo, decimal distance, decimal snapOrderLng, decimal snapOrderLat)
        {
            // Each guard below returns or throws on its own, so their order decides which message
            // a driver sees when several conditions fail at once.
            var driver = new UserBusinessService().GetById(driverId);
            if (driver.status != 1)
            {
                return MakeFormateInfo(driver.id, SnapOrderStatus.baseInfoUnCheck, "未认证", 1);
            }

            // A driver is treated as blocked if the account flag is set or if the ID card number
            // appears in the block list, even when the account flag is clear.
            var bc = new UserBusinessService().GetBlockIdCard(driver.idCard);
            if (driver.isBlock || bc != null)
            {
                var l = new Ext.UserBlockRecordService().getManagerUser(driver.id)?.FirstOrDefault()?.reason;
                //司机访问权限已被限制
                return MakeFormateInfo(driver.id, SnapOrderStatus.accountIsBlock, l, 1);
            }
            // A baseInfoStatus of 3 is reported as still under review, and any other value other
            // than 1 is reported as rejected.
            if (driver.baseInfoStatus != 1)
            {
                if (driver.baseInfoStatus == 3)
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.baseInfoChecking, "审核资料中", 1);
                }
                return MakeFormateInfo(driver.id, SnapOrderStatus.baseInfoUnPass, "审核资料未通过", 1);
            }
            // Only VIP drivers must have the back of the ID card on file.
            if (driver.baseInfoStatus == 1 && driver.isVIPUser && string.IsNullOrEmpty(driver.imgIdCardBack))
            {
                return MakeFormateInfo(driver.id, SnapOrderStatus.noCardBack, "请补充身份证资料", 3);
            }
            // Only the newest dialog row for this driver (UserType 2) counts, and an unhandled one
            // stops the snap until staff process it.
            var dialogm = DbHelper.CurrentDb.FirstOrDefault<Model.UserDialog>(
               "select top 1 * from UserDialog where UserType=@UserType and UserId=@UserId order by Id desc",
               new { UserType = 2, UserId = driver.id.ToString() });
            if (dialogm != null)
            {
                if (!dialogm.IsHandle)
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.showDialog, "请等待客服联系处理", 3);
                }
            }
            if (driver.isBlock)
            {
                var l = new Ext.UserBlockRecordService().getManagerUser(driver.id)?.FirstOrDefault()?.reason;
                //司机访问权限已被限制
                return MakeFormateInfo(driver.id, SnapOrderStatus.accountIsBlock, l, 1);
            }
            // A driver with workStatus 0 has not switched on order listening and is refused with
            // an exception instead of a status result.
            if (driver.workStatus.Equals(0))
            {
                throw new BybExecptionExt("请到首页：开启听单!");
            }
            Model.Order order = FirstOrDefault("where orderNo=@0", orderNo);
            if (order == null)
            {
                return MakeFormateInfo(driver.id, SnapOrderStatus.orderNotFound, "订单不存在", 1);
            }

            // An order with reviewStatus above 1 is logged as a suspicious snap and reported to
            // the driver as not found, so its review state stays hidden.
            if (order.reviewStatus > 1)
            {
                //订单审核中，若抢单订单定价过低，会触发系统自动审核
                WxPayAPI.Log.Error("SnapWorkerOrder", "师傅异常抢单，可能使用外挂：driverId:" + driverId + " orderNo:" + orderNo);
                return MakeFormateInfo(driver.id, SnapOrderStatus.orderNotFound, "订单不存在", order.OrderTypes);
            }

            // Drivers are matched to the shipper by phone number.
            if (order.shipperTel == driver.tel)
            {
                throw new BybExecptionExt("自己不能参与自己下的订单!");
            }
            //司机完成率判断
            var driverPriorCancel = GetDriverPriorCancelStatus(driver.id.ToString());
            // The 30-second wait applies only outside dev and only to drivers with DriverQuality
            // below 2. It is triggered when the driver's prior record has cancelStatus above 0 and
            // a completed or later status, and the order is under 30 seconds old. A null remark
            // makes the Contains test yield null rather than false, so no wait is imposed.
            if (driverPriorCancel != null && driver.DriverQuality < 2 && !ConfigService.IsDev)
            {
                if (driverPriorCancel.cancelStatus > 0 && driverPriorCancel.status >= (int)OrderStatus.已完成 && order.remark?.Contains("测试") == false && (DateTime.Now - order.createTime).TotalSeconds < 30)
                    throw new BybExecptionExt("您的完成率较低，请稍等30秒后抢单!");
            }
            // 判断订单是否在已拒绝自动抢单列表中
            if (!string.IsNullOrWhiteSpace(order.snapDriverIds) && order.snapDriverIds.Contains(driverId))
            {
                // snapDriverIds is checked with a substring Contains, so any driver id that
                // appears inside that text is refused.
                throw new BybExecptionExt("订单已取消，无法抢单!");
            }
            // The city settlement record only decides whether the per-driver push limit below is
            // checked.
            var factor = new UserBusinessService().GetSettledByCity(order.areaName);
            if (order.status == (int)OrderStatus.待抢单 || order.status == 20099)
            {
                if (order.cancelStatus == (int)CancelStatus.货主取消)
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.orderCancel, "该订单已经被货主取消", order.OrderTypes);
                }
                if (order.cancelStatus == (int)CancelStatus.系统取消 || order.cancelStatus == (int)CancelStatus.后台取消)
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.orderCancel, "该订单已经被系统取消", order.OrderTypes);
                }
                var NoFinished = GetDriverNearSevenDayFailOrder(driverId);
                if (NoFinished > 0)
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.hasNoFinishedOrder, "有未完成订单不能再抢单，需客服协助处理", order.OrderTypes);

                }
                ///许昌指定师傅可推送结算单，其余师傅无法推送
                if (factor != null && (!order.SpecialBusinessId.HasValue || (order.SpecialBusinessId.HasValue && !order.SpecialBusinessId.Value.Equals(driver.id))))
                {
                    //每个车型下允许一个师傅接多少单
                    var pushAreaSetting = GetPushAreaSettingByAreaIdAndCarType(order.carType, order.areaName);
                    // remorks holds the maximum number of open snapped orders per driver for this
                    // car type and area, and it must parse as an integer. When the driver has
                    // reached it, the refusal is logged and the driver is told the order is taken.
                    if (pushAreaSetting?.remorks != null && GetDriverSnapNoFinishOrder(driver.id.ToString()) is var driverSnapNoFinishedOrderList && driverSnapNoFinishedOrderList != null && driverSnapNoFinishedOrderList.Any() && driverSnapNoFinishedOrderList.Count >= Convert.ToInt32(pushAreaSetting.remorks))
                    {
                        var remorks = "设置当日最大接单量{" + pushAreaSetting.remorks + "},该笔订单不再推送至该司机";
                        new NoPushUserRecordLogService().Insert(new NoPushUserRecordLog
                        {
                            orderNo = orderNo,
                            userId = driver.id,
                            remorks = remorks,
                            updateTime = DateTime.Now,
                        });
                        return MakeFormateInfo(driver.id, SnapOrderStatus.orderHasOther, "订单已被抢", order.OrderTypes);
                    }
                }

                // Counts this driver's uncancelled in-progress orders created after one hour
                // before this order's bookTime. For example, a bookTime of 10:00 counts orders
                // created after 09:00. Type 1 orders count with status 1 to 10999, and type 2
                // orders count with status 1 to 20699.
                int unSnapOrderCount = DbHelper.CurrentDb.ExecuteScalar<int>("SELECT COUNT(*) FROM [order] WHERE createTime > @time and businessId = @businessId AND cancelStatus = 0 AND 1 = CASE WHEN orderTypes = 1 AND status > 0 AND status < 11000 THEN 1 WHEN orderTypes = 2 AND status > 0 AND status < 20700 THEN 1 ELSE 0 END", new { time = order.bookTime.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"), businessId = driver.id });
                if (unSnapOrderCount > 0)
                {
                    throw new BybExecptionExt("您有进行中订单，请完成后再抢单！");
                }
                // The driver's vehicle check rows are loaded once and shared by the car type
                // lookup and both membership lookups.
                var driverAllJobList = DbHelper.CurrentDb.Query<Model.UserDriverJobCheck>("select * from UserDriverJobCheck where userid=@userid", new { userid = driver.id.ToString() });
                var acceptCarTypeCodeList = GetAcceptCarTypeCodeList(order, driver, driverAllJobList);
                if (!acceptCarTypeCodeList.Any())
                {
                    throw new BybExecptionExt("车型不符，无法抢单，请添加对应车辆后重新抢单！");
                }
                // The driver needs a monthly or a per-count membership that covers at least one of
                // the accepted car types.
                if (!GetMonthMemberCarList(order, driver, acceptCarTypeCodeList, driverAllJobList).Any() && !GetNumMenberCarList(order, driver, acceptCarTypeCodeList, driverAllJobList).Any())
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.memberNoOpen, "请去我的页面查看是否开通会员", order.OrderTypes);
                }

                // 未支付完成的订单不能抢单
                var workerUnFinishedOrderList = GetWorkerWorkingOrderNoPayList(driverId);
                // For an unpaid order the message field carries that order's number rather than
                // text.
                Model.Order nopayOrder = workerUnFinishedOrderList.FirstOrDefault(s => s.isPay == 0 && s.status == (int)OrderStatus.待司机支付运费佣金);
                if (nopayOrder != null)
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.hasNoPayOrder, nopayOrder.orderNo, order.OrderTypes);
                }
                // distance为附近司机点的距离，当定位不准确时使用
                if ((snapOrderLng == 0 || snapOrderLat == 0) || distance == 0)
                {
                    // A missing coordinate or a zero distance falls back to 200 metres, and that
                    // value feeds the distance term of the score.
                    distance = 200;
                }
                // These assignments change only the in-memory order. Later steps read businessId
                // from here, and the availability check below uses a fresh copy from the database.
                order.businessId = driverId.ToGuid();
                order.status = (int)OrderStatus.已接单;
                order.businessTel = driver.tel;
                order.businessName = driver.name;
                order.SnapOrderTime = DateTime.Now;
                order.businessDistance = distance;
                order.SnapLng = snapOrderLng;
                order.SnapLat = snapOrderLat;
                //判断订单是否已被接手
                Model.Order snaporder = FirstOrDefault("where orderNo=@0", orderNo);
                // The order is re-read, so a driver who won it while the checks above ran is seen
                // here, whether that shows as a changed status or a filled businessTel.
                if (!(snaporder.status == (int)OrderStatus.待抢单 || snaporder.status == 20099) || !string.IsNullOrEmpty(snaporder.businessTel))
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.orderHasOther, "订单已被抢", order.OrderTypes);
                }
                if (snaporder.cancelStatus == (int)CancelStatus.货主取消)
                {
                    throw new BybExecptionExt("该订单已经被货主取消");
                }
                if (snaporder.cancelStatus == (int)CancelStatus.系统取消 || snaporder.cancelStatus == (int)CancelStatus.后台取消)
                {
                    throw new BybExecptionExt("该订单已经被系统取消");
                }
                var m = new SnapOrderTbl();
                m.orderNo = order.orderNo;
                m.businessId = order.businessId.Value;
                m.usertype = 3;//师傅
                m.distance = distance;
                // notSnapDays is the number of days since the driver's prior cancellation record
                // was created, or 30 when there is none.
                m.notSnapDays = driverPriorCancel == null ? 30 : Convert.ToDecimal((DateTime.Now - driverPriorCancel.createTime).TotalDays);
                m.cpOrderNum = new CommentService().GetWorkerCpOrderCount(order.businessId.Value);
                m.cancelOrderNum = GetDriverCancelOrderCount(order.businessId.Value);
                m.driverQuality = 0;
                // Both weight sets for the scored terms k1 to k5 sum to 0.90:
                // 0.08+0.47+0.15+0.15+0.05 by default, and 0.1+0.32+0.24+0.19+0.05 when bookType
                // is 2.
                var k1 = 0.08M;
                var k2 = 0.47M;
                var k3 = 0.15M;
                var k4 = 0.15M;
                var k5 = 0.05M;
                var k6 = 0.05M;//车型匹配度 0.05
                if (order.carType == 0)
                {
                    k6 = 0.1M;
                }
                var k7 = 0.0M;//司机优选
                if (driver.validateStatus == 2)
                {
                    k7 = 0.08M;
                }
                if (order.bookType == 2)
                {
                    k1 = 0.1M;
                    k2 = 0.32M;
                    k3 = 0.24M;
                    k4 = 0.19M;
                    k5 = 0.05M;
                }

                // Capped at allowOrderCount. With no prior cancellation, 50 + 30 × 3 = 140.
                var notSnapDaysScore = 50M + (m.notSnapDays * 3);
                if (notSnapDaysScore > allowOrderCount)
                {
                    notSnapDaysScore = allowOrderCount;
                }
                // 入群加分数
                var addCount = new SnapOrderTblService().GetWorkerAddCount(order.businessId.ToString());
                // 判断今天是否跑过单,跑过单不能入群加分数
                var totalCount = GetWorkerTotalOrderByDayCount(order.businessId.ToString());
                if (totalCount > 0)
                {
                    addCount = 0;
                }
                // Capped at allowOrderCount. For example, two group joins and no order today give
                // 50 + 2 × 10 = 70.
                int worksc = 50 + addCount * 10;
                if (worksc > allowOrderCount)
                {
                    worksc = allowOrderCount;
                }
                m.huoyueScore = worksc;
                // Each term rewards a lower value by subtracting it from allowOrderCount, using
                // distance, completed count × 5 and cancel count. Take the default weights, 200 m,
                // two completed orders, one cancel and worksc 70: 0.08N + 0.47(A−200) + 0.15(A−10)
                // + 0.15(A−1) + 3.5, where N is notSnapDaysScore and A is allowOrderCount.
                m.score = notSnapDaysScore * k1 + ((allowOrderCount - m.distance) * k2) + ((allowOrderCount - (m.cpOrderNum * 5)) * k3) + ((allowOrderCount - m.cancelOrderNum) * k4) + (worksc * k5);
                m.createTime = DateTime.Now;
                //记录每个抢单司机定位
                m.snapLng = snapOrderLng;
                m.snapLat = snapOrderLat;
                // A repeat snap by the same driver on the same order inserts no second row, but
                // the outcome is still decided below.
                var tmpObj = new SnapOrderTblService().GetModelByOrderNoAndUser(order.orderNo, order.businessId.ToString());
                if (tmpObj == null)
                {
                    DbHelper.CurrentDb.Insert(m);
                }
                //判断订单是否已被接手
                snaporder = FirstOrDefault("where orderNo=@0", orderNo);
                // The ids are compared as lowercased strings. Success means this driver's row
                // exists and the order is held by no one or by this driver.
                if (snaporder.businessId.HasValue && snaporder.businessId.Value.ToString().ToLower() != driverId.ToLower())
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.orderHasOther, "订单已被抢", order.OrderTypes);
                }
                else
                {
                    return MakeFormateInfo(driver.id, SnapOrderStatus.success, "", order.OrderTypes);
                }
            }

            // Reached when the order's status is neither open for snapping nor 20099.
            return MakeFormateInfo(driver.id, SnapOrderStatus.orderHasOther, "订单已被抢", order.OrderTypes);
        }

        /// <summary>
        /// Builds the sorted, duplicate-free set of car type codes the driver may use for this
        /// order. It tries the main car first, then matching check rows, then upgraded types. It
        /// throws the stored message only when no path accepted the driver.
        /// </summary>
        public SortedSet<int> GetAcceptCarTypeCodeList(Model.Order order, Model.UserBusiness driver, IEnumerable<Model.UserDriverJobCheck> driverAllJobList)
        {
            // flag records whether some path accepted the driver, and errMsg is only thrown while
            // flag is false.
            bool flag = false;
            SortedSet<int> acceptCarTypeCodeList = new SortedSet<int>();
            string errMsg = "";
            // The main car's type and capacity come from a fresh UserBusiness read, not from the
            // driver object passed in.
            var userMainCar = DbHelper.CurrentDb.FirstOrDefault<Model.UserBusiness>(@"select status,baseInfoStatus,carType,capatity from UserBusiness where id=@id",
                new { id = driver.id.ToString() });
            // If the main car fits the order's type and capacity, its code is added and the check
            // rows for the order's exact type are skipped.
            if(!flag && CheckCarTypeAndCapatity(userMainCar.carType,userMainCar.capatity,order.carType,order.capatity))
            {
                flag=true;
                acceptCarTypeCodeList.Add(userMainCar.carType);
            }
            else
            {
                // Otherwise only check rows whose code equals the order's car type are used, and
                // only approved rows (status 1) are added to the set.
                var driverJobList = driverAllJobList.Where(t => t.code == order.carType).ToList();
                var driverjoblistfilter = driverJobList.Where(t => CheckCarTypeAndCapatity(t.code,t.capatity,order.carType,order.capatity)).Select(t =>  t).ToList();
                if (driverjoblistfilter.Count == 0)
                {
                    if (driverjoblistfilter.Where(t => t.status == 1).Count() == 0)
                    {
                        //取符合但未认证车型
                        if (driverjoblistfilter.Where(t => t.status == 0).Count() > 0)
                        {
                            errMsg = "车型认证中，请认证成功后重新抢单！";
                        }

                        if (driverjoblistfilter.Where(t => t.status == 2).Count() > 0)
                        {
                            errMsg = "车型认证失败，请认证成功后重新抢单！";
                        }
                    }
                    else
                    {
                        flag = true;
                        driverjoblistfilter.Where(t => t.status == 1).Select(t => t.code).ToList().ForEach(item => { acceptCarTypeCodeList.Add(item); });

                    }
                }
                else
                {
                    flag = true;
                    driverjoblistfilter.Where(t => t.status == 1).Select(t => t.code).ToList().ForEach(item => {
                        acceptCarTypeCodeList.Add(item);
                    });
                }
            }
            // The order's car type row must exist when the upgrade branch runs, because its name
            // is used in the LIKE pattern.
            var orderCarModel = DbHelper.CurrentDb.FirstOrDefault<Model.CarTypeDictionary>("select * from CarTypeDictionary where code=@code", new { code = order.carType });
            // Upgrading applies when the order allows other cars or has OrderTypes 1, and the
            // driver also allows other cars.
            if ((order.allowOtherCar == 1 || order.OrderTypes==1) && driver.alowOtherCar == 1)
            {
                //是否允许升级车型接单

                var otherCarList = DbHelper.CurrentDb.Query<Model.CarTypeDictionary>("select * from CarTypeDictionary where remorks2 like @name", new { name = "%" + orderCarModel.name + "%" }).ToList();
                //两辆车的载重要在要求区间
                if (!otherCarList.Any(t=>t.code == userMainCar.carType) &&( order.OrderTypes==1||!CheckCapatity(userMainCar.capatity,order.capatity)))
                {
                     
                    // Candidate codes are the dictionary types whose remorks2 contains the order
                    // car type's name. Check rows with those codes must still pass the capacity
                    // check against the order.
                    var driverJobList = driverAllJobList.Where(t => otherCarList.Select(o => o.code).Contains(t.code)).ToList();
                    var driverjoblistfilter = driverJobList.Where(t => CheckCarTypeAndCapatity(t.code, t.capatity, order.carType, order.capatity)).Select(t => t).ToList();
                    if (driverjoblistfilter.Count == 0)
                    {
                        //order cartypeNot meet conditions
                        errMsg = "车型不符，无法抢单，请添加对应车辆后重新抢单！";
                    }
                    // These messages are only thrown if flag is still false at the end, since this
                    // branch sets flag to true right after.
                    if (driverjoblistfilter.Where(t => t.status == 1).Count() == 0)
                    {
                        //取符合但未认证车型
                        if (driverjoblistfilter.Where(t => t.status == 0).Count() > 0)
                        {
                            errMsg = "车型认证中，请认证成功后重新抢单！";
                        }

                        if (driverjoblistfilter.Where(t => t.status == 2).Count() > 0)
                        {
                            errMsg = "车型认证失败，请认证成功后重新抢单！";
                        }
                       
                    }
                    flag = true;
                    driverjoblistfilter.Where(t => t.status == 1).Select(t => t.code).ToList().ForEach(item => { acceptCarTypeCodeList.Add(item); });
                    
                }
                else
                {
                    // When the main car is already one of the upgrade types and its capacity
                    // passes, the main car's code is accepted directly.
                    flag = true;
                    acceptCarTypeCodeList.Add(userMainCar.carType);
                }
            }
            if (!flag)
            {
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new BybExecptionExt(errMsg);
                }
            }
            // An empty set can be returned without an exception, and AddSnapDriver then reports a
            // car type mismatch.
            return acceptCarTypeCodeList;
        }

    }
}

/*
 * Settles payments for orders. PayOrder handles driver and freight orders, PayWorkerOrder handles
 * worker orders, and PayPreOrderOnAnyTime records a prepayment. Each payment method holds its own
 * lock, loads the order by number and returns true at once if it is already paid. Otherwise it
 * marks the order paid, applies the bound coupon, and inside one DbHelper.CurrentDb transaction
 * credits the provider and logs the bill (the prepayment skips these two steps). The two
 * settlement methods also work out a commission and credit a first-level partner. Notices, a new
 * coupon, a WeChat message and a red-packet pool entry follow after the commit. The tier helpers
 * map an order amount to a fixed partner bonus.
 */
using System;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model.Ext;
using static Garletix.Common.DTEnum;
using Garletix.Common.Cyvaria;
using Garletix.Common.Aliyun.OSS;
using WxPayAPI;
using Garletix.Content.Dto;

namespace Garletix.Content.Service
{
    public partial class OrderService : ServiceBase<Order>
    {
        /// <summary>
        /// 发送系统消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="orderNo"></param>
        /// <param name="message"></param>
        public void SendSysMsg(Guid userId, string orderNo, string message, MsgGetType getType, int orderStatus = -1, int orderTypes = 1, int controlCode = 0)
        {
            // Every exception is swallowed, so a failed message never reaches or stops the caller.
            try
            {
                // The message text becomes the notice title, while the order number is stored as
                // both the content and the order reference.
                string title = message;

                MessageService ms = new MessageService();
                AddMsgInput input = new AddMsgInput();
                input.Content = orderNo;
                input.Title = title;
                // This is a point-to-point notice addressed only to userId; getType picks the
                // receiving client.
                input.SendType = MsgSendType.点对点;
                input.MsgGetType = getType;
                input.MessageType = MessageType.通知;
                input.UserId = userId;
                input.OrderNo = orderNo;
                // When the caller omits them, the defaults are orderStatus -1, orderTypes 1 and
                // controlCode 0.
                input.OrderStatus = orderStatus;
                input.OrderTypes = orderTypes;
                input.ControlCode = controlCode;
                ms.AddMsg(input);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Checks whether the order's driver (businessId) was invited by someone. If the driver's
        /// order count exactly equals the setting's finishedOrderCount, it writes one reward log
        /// for the inviter (model.userId). Because the test is equality, the reward fires only at
        /// that single count, not on later orders. All exceptions are swallowed, including the one
        /// that .Value throws when businessId is null.
        /// </summary>
        private void UpdateDriverInviteInfo(Order order)
        {
            try
            {
                // The lookup uses the driver as the invited user, so model.userId is the inviter
                // who earns the reward.
                DriverInviteCorrelation model = new DriverInviteCorrelationService().GetModelByInviteUserId(order.businessId.Value.ToString());
                if (model != null)
                {
                    DriverInviteSetting setting = new DriverInviteSettingService().GetModelById(model.driverInviteSettingId.ToString());
                    // 证明属于被邀请司机
                    if (this.GetDriverOrderCount(order.businessId.Value.ToString()) == setting.finishedOrderCount)
                    {
                        // The logged totalBalance is the inviter's current totalBalance plus
                        // finishedOrderAmount. For example, a balance of 100 with a reward of 20
                        // is logged as 120. applyStatus 1 and type 2 mark the entry.
                        new DriverInviteAccountLogService().Add(new DriverInviteAccountLog()
                        {
                            userId = model.userId,
                            totalBalance = AppService.UserBusinessService.GetById(model.userId.ToString()).totalBalance + setting.finishedOrderAmount,
                            amount = setting.finishedOrderAmount,
                            createTime = DateTime.Now,
                            applyStatus = 1,
                            remark = "被邀请司机完成首单,给予奖励",
                            type = 2,
                            inviteUserId = model.inviteUserId
                        });
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 根据订单金额获取当前合伙人该获取的提成收益
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public decimal getMiniPartnerBenefit(decimal amount)
        {
            // Fixed bonus tiers, each half-open on its upper end. Amounts below 100 earn 0.
            // Examples: 350 gives 25, 300.5 gives 8 because it is still under 301, exactly 6000
            // gives 320, and 6000.01 gives 500.
            decimal partnerBenefit = 0.00M;//合伙人提成
            // Each branch's lower bound equals the previous upper bound, so no amount of 100 or
            // more falls between tiers.
            if (amount >= 100 && amount < 301)
            {
                partnerBenefit = 8;
            }
            else if (amount >= 301 && amount < 501)
            {
                partnerBenefit = 25;
            }
            else if (amount >= 501 && amount < 1001)
            {
                partnerBenefit = 40;
            }
            else if (amount >= 1001 && amount < 2001)
            {
                partnerBenefit = 80;
            }
            else if (amount >= 2001 && amount < 4001)
            {
                partnerBenefit = 160;
            }
            else if (amount >= 4001 && amount <= 6000)
            {
                partnerBenefit = 320;
            }
            else if (amount > 6000)
            {
                // Every amount above 6000 receives the same cap, however large it is.
                partnerBenefit = 500;
            }
            return partnerBenefit;
        }
        /// <summary>
        /// 根据订单金额获取当前合伙人该获取的提成收益(雇主邀请)
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public decimal getMiniPartnerBenefit2(decimal amount)
        {
            // Employer-invite variant: it starts lower at 50 and pays smaller sums. For example,
            // 75 gives 2, 1500 gives 40, and anything above 6000 gives 240. Below 50 the result
            // stays 0.
            decimal partnerBenefit = 0.00M;//合伙人提成
            if (amount >= 50 && amount < 100)
            {
                partnerBenefit = 2;
            }
            else if (amount >= 100 && amount < 301)
            {
                partnerBenefit = 4;
            }
            else if (amount >= 301 && amount < 501)
            {
                partnerBenefit = 12;
            }
            else if (amount >= 501 && amount < 1001)
            {
                partnerBenefit = 20;
            }
            else if (amount >= 1001 && amount < 2001)
            {
                partnerBenefit = 40;
            }
            else if (amount >= 2001 && amount < 4001)
            {
                partnerBenefit = 80;
            }
            else if (amount >= 4001 && amount <= 6000)
            {
                partnerBenefit = 160;
            }
            else if (amount > 6000)
            {
                partnerBenefit = 240;
            }
            // Returns 0.00 for amounts under 50, and also for negative amounts.
            return partnerBenefit;
        }
        /// <summary>
        /// 根据订单金额获取当前合伙人该获取的提成收益
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public decimal getPartnerBenefit(decimal amount)
        {
            // A coarser tier table. 100 to under 400 gives 20, and so on, up to 500 at 5001 and
            // above. For example, 2000.5 gives 100 because it is under 2001. Below 100 the result
            // is 0.
            decimal partnerBenefit = 0.00M;//合伙人提成
            if (amount >= 100 && amount < 400)
            {
                partnerBenefit = 20;
            }
            else if (amount >= 400 && amount < 600)
            {
                partnerBenefit = 30;
            }
            else if (amount >= 600 && amount < 1100)
            {
                partnerBenefit = 50;
            }
            else if (amount >= 1100 && amount < 2001)
            {
                partnerBenefit = 100;
            }
            else if (amount >= 2001 && amount < 5001)
            {
                partnerBenefit = 200;
            }
            else if (amount >= 5001)
            {
                partnerBenefit = 500;
            }
            return partnerBenefit;
        }
        /// <summary>
        /// 支付订单
        /// </summary>
        /// <param name="orderNo">订单编号</param>
        /// <param name="type">支付方式</param>
        /// <param name="transNo">第三方交易流水号</param>
        /// <returns></returns>
        public bool PayOrder(string orderNo, int type, string transNo, int checkstatus = 0)
        {
            // The lock serializes concurrent calls in this process, for example a payment callback
            // arriving twice, so only one call can pass the isPay check and credit the driver for
            // the same order.
            lock (lockPayOrderObject)
            {
                try
                {
                    // The @0 placeholder binds orderNo as a parameter. If no row matches, order is
                    // null, and the next access throws into the outer catch, which returns false.
                    var order = this.FirstOrDefault("where orderNo=@0", orderNo);
                    // 检查是否已支付
                    if (order.isPay == 1)
                    {
                        // 1表示已支付;非1表示未支付
                        return true;
                    }
                    // 完善支付验证0是未知判断状态(有问题的),1是已验证状态(无问题的)
                    order.paidCheck = order.paidCheck == 1 ? 1 : checkstatus;
                    // 不锁定订单
                    if (order.paidCheck == 1)
                        order.LockStatus = 0;

                    // These assignments only change the in-memory order. Nothing is persisted
                    // until the Save inside the transaction. paidCheck stays 1 once set, and the
                    // lock is released only for verified payments.
                    order.isPay = 1;
                    order.payType = type;
                    order.transNo = transNo;
                    order.payTime = DateTime.Now;
                    // Status 11000 applies to ordinary orders. Orders with OrderTypes 2 get 20700
                    // instead, and the coupon cap below depends on that value.
                    order.status = 11000;
                    if (order.OrderTypes == 2)
                    {
                        order.status = 20700;
                    }
                    order.finishTime = DateTime.Now;
                    // This default rate is used when no area rule matches or the rule lookup
                    // throws.
                    decimal commission = 0.1M; //搬运帮佣金
                    // 更改Order的IsPay状态
                    DbHelper.CurrentDb.BeginTransaction();
                    // The rule lookup has its own catch, so a missing area or rule only logs an
                    // error, and payment continues with the current commission.
                    try
                    {

                        // The rule is keyed on the city of the order's area and the order's
                        // carType. If the area is not found, the .cityId access throws into the
                        // catch below.
                        var areaRule = new AreaPriceRuleService().GetModelByCityAndCar(new AreaService().GetAreaByName(order.areaName).cityId, order.carType);
                        if (areaRule != null)
                        {
                            var user = new UserBusinessService().GetById(order.businessId?.ToString());
                            // The rate is the rule price divided by allowOrderCount, using
                            // SysCommissionPrice1 for VIP users and SysCommissionPrice2 otherwise.
                            // A zero allowOrderCount throws DivideByZeroException, which is caught
                            // below.
                            commission = user.isVIPUser ? areaRule.SysCommissionPrice1 / allowOrderCount : areaRule.SysCommissionPrice2 / allowOrderCount;
                            if (order.OrderTypes == 2)
                            {
                                // Orders with OrderTypes 2 use the Fre rule columns in place of
                                // the Price columns, still split by VIP status.
                                commission = user.isVIPUser ? areaRule.SysCommissionFre1 / allowOrderCount : areaRule.SysCommissionFre2 / allowOrderCount;
                            }
                            // The area entity comes from the order's area name and falls back to
                            // the driver's city when that name is not found.
                            var areaEntity = new AreaService().GetIdByName(order.areaName);
                            if (areaEntity == null)
                            {
                                areaEntity = new AreaService().GetIdByName(user.city);

                            }
                            if (areaEntity != null)
                            {
                                // When the area enables driver quality and the driver's
                                // DriverQuality is 1 or more, the third rule column replaces the
                                // VIP/non-VIP rate for both order kinds.
                                if (areaEntity.isOpenDriverQuality == 1)
                                {
                                    if (user.DriverQuality >= 1)
                                    {
                                        commission = areaRule.SysCommissionPrice3 / allowOrderCount;
                                        if (order.OrderTypes == 2)
                                        {
                                            commission = areaRule.SysCommissionFre3 / allowOrderCount;
                                        }
                                    }

                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // The error is only logged, and the transaction and payment carry on.
                        WxPayAPI.Log.Error(this.GetType().Name, string.Format("获取区域佣金规则出错:{0}", ex.Message));
                    }
                    // Coupon errors are logged and swallowed, so payment goes ahead even if the
                    // coupon could not be marked used.
                    try
                    {
                        // 使用优惠券，更改优惠券状态
                        if (order.userDiscount != null)
                        {
                            // Loads the coupon whose id is stored on the order.
                            var discount = new UserDiscountService().GetUserDiscount(order.userDiscount.ToString());
                            if (discount != null)
                            {
                                if (!string.IsNullOrWhiteSpace(discount.remarks))
                                {
                                    if (discount.orderNo == order.orderNo)
                                    {
                                        // A special coupon already bound to this order, whose
                                        // remarks contain the marker text, is resized for totals
                                        // of 300 or less so that the customer pays exactly 1. For
                                        // example, a total of 120 sets the coupon amount to 119.
                                        if (discount.remarks.Contains("一元神券") && order.totalAmount <= 300)
                                        {
                                            discount.amount = order.totalAmount - 1M;
                                        }
                                    }
                                }
                                // Marks the coupon used, binds it to this order, and saves it
                                // inside the open transaction.
                                discount.status = 1;
                                discount.useDate = DateTime.Now;
                                discount.orderNo = order.orderNo;
                                DbHelper.CurrentDb.Save(discount);

                                order.discountAmount = discount.amount;
                                // For OrderTypes 2 the status is 20700 at this point, so the
                                // discount is always capped at workAmount. For example, a discount
                                // of 50 with a workAmount of 30 becomes 30.
                                if (order.OrderTypes == 2)
                                {
                                    if (order.status > 20600)
                                    {
                                        if (order.discountAmount > order.workAmount)
                                        {
                                            order.discountAmount = order.workAmount;

                                        }
                                    }
                                }

                                // payAmount can drop below zero here; it is clamped to 0 further
                                // down, before the partner statistics use it.
                                order.payAmount = order.totalAmount - order.discountAmount;
                            }
                            // Finds any other coupon of this shipper bound to the same order
                            // number. If it is still unused (status 0), it is marked used with a
                            // note, so it cannot be redeemed after payment.
                            var discount2 = new UserDiscountService().GetUserDiscountByOrderNo(order.shipperId.ToString(), order.orderNo);
                            if (discount2 != null)
                            {
                                if (order.orderNo == discount2.orderNo)
                                {
                                    if (discount2.status == 0)
                                    {
                                        discount2.remarks = "一元神券失效,订单已支付，只限本单使用";
                                        discount2.status = 1;
                                        discount2.useDate = DateTime.Now;
                                        DbHelper.CurrentDb.Save(discount2);
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // The error is only logged; payAmount and discountAmount keep whatever
                        // values they had before the failure.
                        WxPayAPI.Log.Error(this.GetType().Name, string.Format("使用优惠券支付出错:{0}", ex.Message));

                    }
                    // 累计司机的账户,余额和订单数等

                    var user2 = new UserBusinessService().GetById(order.businessId.ToString());
                    {
                        // These fixed rates replace the area-rule rate. OrderTypes 1 gets 0.13
                        // unless validateStatus is 2, in which case the rule rate stays.
                        // OrderTypes 2 always gets 0.10.
                        if (order.OrderTypes == 1)
                        {
                            if (user2.validateStatus != 2)
                            {
                                commission = 0.13M; //搬运帮佣金
                            };
                        }

                        if (order.OrderTypes == 2)
                            commission = 0.10M;

                    }
                    // The commission is taken from totalAmount, not payAmount, so a coupon does
                    // not reduce the driver's share. Example: 255.55 × 0.13 = 33.2215, which
                    // rounds to 33.22, leaving a businessAmount of 222.33. Math.Round on a decimal
                    // uses banker's rounding at midpoints.
                    decimal commAmount = Math.Round(order.totalAmount * commission, 2);
                    decimal businessAmount = order.totalAmount - commAmount;

                    // All four balance fields grow by the same businessAmount, and the user is
                    // saved inside the transaction.
                    user2.totalAmount += businessAmount;
                    user2.totalBalance += businessAmount;
                    user2.onBalance += businessAmount;
                    user2.onAmount += businessAmount;
                    DbHelper.CurrentDb.Save(user2);
                    // 记录账单
                    var account = new AccountLog();
                    // The account log records the post-credit balances of the driver. It is
                    // inserted only after the order is saved, near the commit.
                    account.createTime = DateTime.Now;
                    account.fromUser = order.shipperName;
                    account.giveby = 1;
                    account.orderNo = order.orderNo;
                    account.remark = "付款";
                    account.type = 1;
                    // .Value throws when businessId is null, which aborts the whole payment
                    // through the outer catch.
                    account.userId = order.businessId.Value;
                    account.brokerage = commAmount;
                    account.fromName = "自己";
                    account.amount = businessAmount;
                    account.parentId = user2.id;
                    account.parentName = user2.name;
                    account.onAmount = user2.onAmount;
                    account.offAmount = user2.offAmount;
                    account.totalBalance = user2.totalBalance;
                    account.outTransNo = order.transNo;
                    // 1 雇主 2 司机 3 搬运工 4 合作人
                    account.userType = 2;

                    // Runs within the open transaction, but any errors stay inside the method
                    // itself.
                    UpdateDriverInviteInfo(order);
                    // 平台服务相关分成记录
                    if (order.payAmount < 0)
                    {
                        // The clamp keeps a coupon larger than the total from adding a negative
                        // amount to the partner statistics below.
                        order.payAmount = 0;
                    }
                    // The partner is matched by the shipper's phone, and only partners with
                    // channelUser 0 are counted.
                    var partner = new UserPartnerService().GetByTel(order.shipperTel);
                    if (partner != null)
                    {
                        if (partner.channelUser == 0)
                        {
                            // Adds one order and the clamped payAmount to the partner's running
                            // totals.
                            partner.orderCount = partner.orderCount + 1;
                            partner.orderAmount = partner.orderAmount + order.payAmount;
                            new UserPartnerService().Save(partner);
                            // A first-level parent earns 2% of totalAmount, so a total of 500
                            // yields 10. The same figure is stored as order.SumBonus and added to
                            // the parent's totalBalance and onBalance.
                            if (Guid.Empty != partner.firstParent)
                            {
                                order.ParentId = partner.firstParent;//j记录一级合伙人ID
                                var firstModel = new UserPartnerService().GetById(partner.firstParent.ToString());
                                decimal firstBonus = 0.00M;
                                decimal parentBonus = 0.00M;
                                //---2020-11-12 变为总单价的 0.02 
                                parentBonus = firstBonus = order.SumBonus = order.totalAmount * 0.02M;
                                firstModel.totalBalance += parentBonus;
                                firstModel.onBalance += parentBonus;
                                new UserPartnerService().Save(firstModel);

                                // && binds tighter than ||. A record is written either for a
                                // channel-0 parent with a positive bonus, or for a channel-1
                                // parent on a market order whose partner is not an old user.
                                if (firstModel.channelUser == 0 && firstBonus > 0 || (firstModel.channelUser == 1 && order.IsMarketOrder && partner.isOldUser == 0))
                                {
                                    PartnerOrder pOrder = new PartnerOrder();
                                    // The bank name, when present, takes the place of the
                                    // partner's name in the record.
                                    pOrder.partnerName = string.IsNullOrEmpty(partner.bankName) ? partner.name : partner.bankName;
                                    pOrder.areaName = order.areaName;
                                    pOrder.orderNo = order.orderNo;
                                    pOrder.payAmount = order.payAmount;
                                    pOrder.OrderTypes = order.OrderTypes;
                                    pOrder.createTime = DateTime.Now;
                                    pOrder.SumBonus = firstBonus;
                                    pOrder.ParentId = partner.firstParent;
                                    pOrder.partnerId = partner.id;
                                    pOrder.parentBonus = parentBonus;
                                    new PartnerOrderService().Insert(pOrder);
                                }
                            }
                        }
                    }

                    // The enterprise and shipper accounts are updated with the payment type before
                    // the order and account log are written. CompleteTransaction then commits
                    // every write made since BeginTransaction.
                    UpdateEnterpriseAccountInfo(type, order);
                    UpdateShipperAccountInfo(type, order);
                    DbHelper.CurrentDb.Save(order);
                    DbHelper.CurrentDb.Insert(account);

                    DbHelper.CurrentDb.CompleteTransaction();

                    // Everything from here on runs after the commit.
                    CleanHistoryOrderMessage(order.orderNo);
                    // 发放优惠券
                    var discount1 = new Model.UserDiscount()
                    {
                        discountId = "DE0E4250-5449-48D3-AD11-BA10680A5E7B".ToGuid(),
                        createTime = System.DateTime.Now,
                        amount = 8,
                        status = 0,
                        area = order.areaName,
                        getType = 2,
                        timeOutDate = DateTime.Now.AddDays(30),
                        tel = order.shipperTel,
                        userId = order.shipperId
                    };
                    // Issues the shipper an unused (status 0) coupon worth 8, with getType 2 and
                    // the fixed discountId, that expires 30 days from now.
                    new UserDiscountService().Save(discount1);

                    // The driver's message quotes businessAmount, the net amount after commission.
                    string msginfo = "搬运帮订单已到账" + businessAmount.ToString() + "元。";
                    //发送系统消息和打收款账户发送
                    SendMsg(order.shipperId, order.orderNo, "【支付成功】尊贵的雇主：感谢使用搬运帮，期待下次继续为您服务！搬运帮送您一张15元优惠券！", MsgGetType.司机端, order.status, order.OrderTypes);
                    // The driver's message carries the order's cancelStatus as its control code.
                    SendMsg(order.businessId.Value, order.orderNo, msginfo, MsgGetType.司机小程序, order.status, order.OrderTypes, order.cancelStatus);
                    //公众号消息给司机
                    if (!string.IsNullOrEmpty(user2.openid_wx))
                    {
                        // A WeChat official-account message is sent only when the driver has an
                        // openid, using the shipper H5 app credentials.
                        WXWorkUtils wxwork = new WXWorkUtils();
                        wxwork.SendOrderPaySucess(user2.openid_wx
                            , ConfigService.ShipperH5WxPay_APPID
                            , ConfigService.ShipperH5WxPay_AppSecret
                            , "", order.totalAmount.ToString(), DateTime.Now.ToString()
                            , order.orderNo, "", "", "【支付成功】", order.orderNo);
                    }

                    // Adds this order to the red-packet pool only after the payment has been
                    // committed.
                    RedPacketHelper.AddPacketPool(order.orderNo);
                    return true;
                }
                catch (Exception ex)
                {
                    // Logs the error, aborts the transaction and reports failure to the caller.
                    WxPayAPI.Log.Info("payorder", "订单处理结果: " + ex.Message + ex.StackTrace, "");
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// 支付订单
        /// </summary>
        /// <param name="orderNo">订单编号</param>
        /// <param name="type">支付方式</param>
        /// <param name="transNo">第三方交易流水号</param>
        /// <returns></returns>
        public bool PayWorkerOrder(string orderNo, int type, string transNo, int checkStauts = 0)
        {
            // This lock object differs from PayOrder's, so a worker-order payment and a
            // driver-order payment do not block each other.
            lock (lockPayWorkerOrderObject)
            {
                try
                {
                    var order = this.FirstOrDefault("where orderNo=@0", orderNo);
                    // 检查是否已支付
                    if (order.isPay == 1)
                    {
                        // 1表示已支付;非1表示未支付
                        return true;
                    }
                    // paidCheck stays 1 once verified, and verified orders are unlocked.
                    order.paidCheck = order.paidCheck == 1 ? 1 : checkStauts;
                    if (order.paidCheck == 1)
                        order.LockStatus = 0;


                    order.isPay = 1;
                    order.payType = type;
                    order.transNo = transNo;
                    order.payTime = DateTime.Now;
                    // Only unverified orders with recorded service start and completion times are
                    // screened. Workers with at least 10 finished orders after the 97 check and a
                    // ratio of at least 0.5 pass. Anyone else whose service took under 30 minutes
                    // has the order locked. For example, a job from 10:00 to 10:20 is locked.
                    if (order.serviceTime != null && order.serviceCompletedTime != null && order.paidCheck != 1)
                    {
                        //雇主已经按照服务完成
                        var signInCount = this.GetWorkerOrderByMonthCount(order.businessId.ToString());
                        var remain97 = this.WorkerFinishedOrderAfter97(order.businessId.ToString());
                        var allCount = this.GetWorkerTotalOrderByMonthCount(order.businessId.ToString());
                        // The ratio is monthly sign-ins over all monthly orders, so 6 of 10 gives
                        // 0.6. When allCount is 0 the ratio is 0, which avoids dividing by zero.
                        var signInCount2 = allCount == 0 ? 0 : (decimal)signInCount / (decimal)allCount;
                        //好评大于97%且完成订单10个订单，允许自动打款。
                        if (remain97 >= 10 && signInCount2 >= 0.5M)
                        {

                        }
                        else
                        {

                            // Both configuration branches apply the same 30-minute rule.
                            if (ConfigService.IsDev)
                            {
                                if ((order.serviceCompletedTime - order.serviceTime).Value.TotalMinutes < 30)
                                {
                                    order.LockStatus = 1;
                                }
                            }
                            else
                            {
                                if ((order.serviceCompletedTime - order.serviceTime).Value.TotalMinutes < 30)
                                    order.LockStatus = 1;//订单有问题，不让正常付款
                            }
                        }
                    }
                    // Every worker order ends at status 30700, whatever its OrderTypes.
                    order.status = 30700;
                    order.finishTime = DateTime.Now;
                    decimal commission = 0.1M; //搬运帮佣金
                    // 更改Order的IsPay状态
                    DbHelper.CurrentDb.BeginTransaction();
                    try
                    {
                        // Worker rates come from the worker rule table by city and carType. VIP
                        // workers get price 1 and others price 2; no later step overrides this
                        // rate.
                        var areaRule = new WorkerAreaPriceRuleService().GetModelByCityAndCar(new AreaService().GetAreaByName(order.areaName).cityId, order.carType);
                        if (areaRule != null)
                        {
                            var user = new UserWorkerService().GetById(order.businessId?.ToString());
                            commission = user.isVIPUser ? areaRule.SysCommissionPrice1 / allowOrderCount : areaRule.SysCommissionPrice2 / allowOrderCount;
                        }
                    }
                    catch(Exception ex)
                    {
                        // Only logged; the 0.1 default stays in effect.
                        WxPayAPI.Log.Error(this.GetType().Name, string.Format("获取区域佣金规则出错:{0}", ex.Message));
                    }
                    try
                    {
                        // 使用优惠券，更改优惠券状态
                        if (order.userDiscount != null)
                        {
                            // Same coupon handling as PayOrder, except that no workAmount cap is
                            // applied.
                            var discount = new UserDiscountService().GetUserDiscount(order.userDiscount.ToString());
                            if (discount != null)
                            {
                                if (!string.IsNullOrWhiteSpace(discount.remarks))
                                {
                                    if (discount.orderNo == order.orderNo)
                                    {
                                        if (discount.remarks.Contains("一元神券") && order.totalAmount <= 300)
                                        {
                                            discount.amount = order.totalAmount - 1M;
                                        }
                                    }
                                }
                                discount.status = 1;
                                discount.useDate = DateTime.Now;
                                discount.orderNo = order.orderNo;
                                DbHelper.CurrentDb.Save(discount);

                                order.discountAmount = discount.amount;
                                // payAmount is computed from the coupon's own amount.
                                order.payAmount = order.totalAmount - discount.amount;
                            }
                            var discount2 = new UserDiscountService().GetUserDiscountByOrderNo(order.shipperId.ToString(), order.orderNo);
                            if (discount2 != null)
                            {
                                if (order.orderNo == discount2.orderNo)
                                {
                                    if (discount2.status == 0)
                                    {
                                        discount2.remarks = "一元神券失效,订单已支付，只限本单使用";
                                        discount2.status = 1;
                                        discount2.useDate = DateTime.Now;
                                        DbHelper.CurrentDb.Save(discount2);
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        WxPayAPI.Log.Error(this.GetType().Name, string.Format("使用优惠券支付出错:{0}", ex.Message));

                    }
                    // 累计司机的账户,余额和订单数等

                    var user2 = new UserWorkerService().GetById(order.businessId.ToString());
                    // Example: 300 × 0.1 = 30.00 commission, leaving 270.00 for the worker.
                    decimal commAmount = Math.Round(order.totalAmount * commission, 2);
                    decimal businessAmount = order.totalAmount - commAmount;
                    // In the dev configuration the credited amount is forced to 0.01, while
                    // commAmount still reflects the real total.
                    if (ConfigService.IsDev)
                    {

                        businessAmount = 0.01M;
                    }

                    // 如果区域经理指派的订单只计算平台佣金，不加钱，由后面程序给区域经理加钱。
                    if (string.IsNullOrWhiteSpace(order.AreaUserId))
                    {
                        // The worker is credited and a bill is logged only when no area user is
                        // set on the order. With an area user, this method skips both.
                        user2.totalAmount += businessAmount;
                        user2.totalBalance += businessAmount;
                        user2.onBalance += businessAmount;
                        user2.onAmount += businessAmount;
                        DbHelper.CurrentDb.Save(user2);
                        // 记录账单
                        var account = new AccountLog();
                        account.createTime = DateTime.Now;
                        account.fromUser = order.shipperName;
                        account.giveby = 1;
                        account.orderNo = order.orderNo;
                        account.remark = "付款";
                        account.type = 1;
                        account.userId = order.businessId.Value;
                        account.brokerage = commAmount;
                        account.fromName = "自己";
                        account.amount = businessAmount;
                        account.parentId = user2.id;
                        account.parentName = user2.name;
                        account.onAmount = user2.onAmount;
                        account.offAmount = user2.offAmount;
                        account.totalBalance = user2.totalBalance;
                        account.outTransNo = order.transNo;
                        // userType 3 marks the log as a worker entry. The mapping comment appears
                        // in PayOrder.
                        account.userType = 3;
                        DbHelper.CurrentDb.Insert(account);
                    }

                    UpdateEnterpriseAccountInfo(type, order);
                    UpdateShipperAccountInfo(type, order);
                    // 平台服务相关分成记录
                    var partner = new UserPartnerService().GetByTel(order.shipperTel);
                    if (partner != null)
                    {
                        if (partner.channelUser == 0)
                        {
                            partner.orderCount = partner.orderCount + 1;
                            partner.orderAmount = partner.orderAmount + order.payAmount;

                            // updateTime is filled in only if it was never set.
                            if (partner.updateTime == null)
                                partner.updateTime = System.DateTime.Now;
                            new UserPartnerService().Save(partner);
                            // Unlike PayOrder, the parent bonus also requires a positive
                            // commission. The bonus is still 2% of totalAmount.
                            if (Guid.Empty != partner.firstParent && commAmount > 0)
                            {
                                order.ParentId = partner.firstParent;//j记录一级合伙人ID
                                var firstModel = new UserPartnerService().GetById(partner.firstParent.ToString());
                                decimal firstBonus = 0.00M;
                                decimal parentBonus = 0.00M;
                                //---2020-11-12 变为总单价的 0.02 
                                parentBonus = firstBonus = order.SumBonus = order.totalAmount * 0.02M;
                                firstModel.totalBalance += parentBonus;
                                firstModel.onBalance += parentBonus;
                                new UserPartnerService().Save(firstModel);

                                if (firstModel.channelUser == 0 && firstBonus > 0 || (firstModel.channelUser == 1 && order.IsMarketOrder && partner.isOldUser == 0))
                                {
                                    PartnerOrder pOrder = new PartnerOrder();
                                    pOrder.partnerName = string.IsNullOrEmpty(partner.bankName) ? partner.name : partner.bankName;
                                    pOrder.areaName = order.areaName;
                                    pOrder.orderNo = order.orderNo;
                                    pOrder.payAmount = order.payAmount;
                                    pOrder.OrderTypes = order.OrderTypes;
                                    pOrder.createTime = DateTime.Now;
                                    pOrder.SumBonus = firstBonus;
                                    pOrder.ParentId = partner.firstParent;
                                    pOrder.partnerId = partner.id;
                                    pOrder.parentBonus = parentBonus;
                                    // isWorkerOrder is 1 when the shipper's phone also matches a
                                    // worker account.
                                    var worker = new UserWorkerService().GetByTel(order.shipperTel);
                                    pOrder.isWorkerOrder = worker == null ? 0 : 1;
                                    new PartnerOrderService().Insert(pOrder);
                                }
                            }
                        }
                    }

                    // The order is saved last, so that ParentId and SumBonus set above are
                    // persisted, and then the transaction is committed.
                    DbHelper.CurrentDb.Save(order);
                    DbHelper.CurrentDb.CompleteTransaction();

                    CleanHistoryOrderMessage(order.orderNo);
                    {
                        // The broadcast notice depends on the order type and size. Worker orders
                        // of 500 or more get a big-order notice, and smaller ones name the worker
                        // type. Other orders go through the driver notice path and name the car
                        // type.
                        if (order.OrderTypes == (int)OrderTypes.搬运工)
                        {
                            if (order.totalAmount >= 500)
                            {
                                NoticetblService ns = new NoticetblService();
                                ns.AddNotice(user2.name, "恭喜完成" + order.totalAmount.ToString() + "元大单", (int)OrderTypes.搬运工);
                            }
                            else
                            {
                                var WorkerModel = new WorkerTypeDictionaryService().GetModelCache(order.carType.ToString());
                                // The ?. leaves the name null when no dictionary entry exists;
                                // string concatenation then inserts nothing for it.
                                var workorType = WorkerModel?.name;
                                NoticetblService ns = new NoticetblService();
                                ns.AddNotice(user2.name, "完成" + workorType + "订单，收入" + order.totalAmount.ToString() + "元", 2);
                            }
                        }
                        else
                        {

                            if (order.totalAmount >= 500)
                            {
                                NoticetblService ns = new NoticetblService();
                                ns.AddDriverNotice(user2.name, "恭喜完成" + order.totalAmount.ToString() + "元大单", (int)OrderTypes.搬运工);
                            }
                            else
                            {
                                var CarModel = new CarTypeDictionaryService().GetModelByCarCode(order.carType.ToString());
                                var carName = CarModel?.name;
                                NoticetblService ns = new NoticetblService();
                                ns.AddDriverNotice(user2.name, "完成" + carName + "订单，收入" + order.totalAmount.ToString() + "元", 2);
                            }
                        }
                        // 发放优惠券
                        var discount1 = new Model.UserDiscount()
                        {
                            discountId = "DE0E4250-5449-48D3-AD11-BA10680A5E7B".ToGuid(),
                            createTime = System.DateTime.Now,
                            amount = 8,
                            status = 0,
                            area = order.areaName,
                            getType = 2,
                            timeOutDate = DateTime.Now.AddDays(30),
                            tel = order.shipperTel,
                            userId = order.shipperId
                        };
                        // The same 8-value, 30-day coupon as in PayOrder is issued to the shipper.
                        new UserDiscountService().Save(discount1);

                        // Messages and the voice file are produced only for orders without an area
                        // user, matching the credit rule above.
                        if (string.IsNullOrWhiteSpace(order.AreaUserId))
                        {
                            string msginfo = "搬运帮订单已到账" + businessAmount.ToString() + "元。";
                            //发送系统消息和打收款账户发送
                            SendMsg(order.shipperId, order.orderNo, "【支付成功】尊贵的雇主：感谢使用搬运帮，期待下次继续为您服务！搬运帮送您一张15元优惠券！", MsgGetType.司机端com, order.status, order.OrderTypes);
                            string bcPath = string.Empty;
                            try
                            {
                                // The audio path is keyed on the amount text, so orders with the
                                // same businessAmount share one file. For example, 270.00 maps to
                                // /order/audio/270.00.wav.
                                var path = $"/order/audio/{businessAmount.ToString()}.wav";
                                var data = new AliyunOSSHelper(ConfigService.IsDev).GetObject(path);
                                if (data == null || data.Length == 0)
                                {
                                    // The speech is synthesized only when the file is missing or
                                    // empty; the data is then uploaded to the same path.
                                    data = KdxfHelper.CreateMedia(msginfo);
                                }
                                using (var ins = new System.IO.MemoryStream(data))
                                {
                                    bool result = new AliyunOSSHelper(ConfigService.IsDev).PutObject(ins, path);
                                    bcPath = $"https://media-store.example{path}";
                                    Log.Info(GetType().Name, $"生成推送播报语音：{bcPath}", "");
                                }
                            }
                            catch (Exception ex)
                            {
                                // On failure bcPath stays empty and the driver message is still
                                // sent, only without audio.
                                Log.Error(GetType().Name, $"播报语音生成失败：{ex.Message}{Environment.NewLine}{ex.StackTrace}");
                            }
                            // The driver's message carries control code 0 and the audio path.
                            SendMsg(order.businessId.Value, order.orderNo, msginfo, MsgGetType.司机小程序, order.status, order.OrderTypes, 0, bcPath);
                            //公众号消息给司机
                            if (!string.IsNullOrEmpty(user2.openid_wx))
                            {
                                WXWorkUtils wxwork = new WXWorkUtils();
                                wxwork.SendOrderPaySucess(user2.openid_wx
                                    , ConfigService.ShipperH5WxPay_APPID
                                    , ConfigService.ShipperH5WxPay_AppSecret
                                    , "", order.totalAmount.ToString(), DateTime.Now.ToString()
                                    , order.orderNo, "", "", "【支付成功】", order.orderNo);
                            }
                        }
                    }
                    //红包放入资金池
                    RedPacketHelper.AddPacketPool(order.orderNo);
                    //推送im订单信息同步
                    try
                    {
                        // IM pushes go to the worker (with flag 3) and to the customer, and their
                        // failures are ignored.
                        new ImService().OrderStatusChangePush(order.orderNo, order.businessId.ToString(), 3); //推送给搬运工
                        new ImService().OrderStatusChangePush(order.orderNo, order.shipperId.ToString());//推送给客户
                    }
                    catch (Exception ex)
                    {
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Logs the error, aborts the transaction and returns false.
                    WxPayAPI.Log.Info("payworkerorder", ex.Message + ex.StackTrace, "");
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// 支付预付订单
        /// </summary>
        /// <param name="orderNo">订单编号</param>
        /// <param name="type">支付方式</param>
        /// <param name="transNo">第三方交易流水号</param>
        /// <returns></returns>
        public bool PayPreOrderOnAnyTime(string orderNo, int type, string transNo)
        {
            // Prepayments use a third lock, separate from the two settlement paths.
            lock (lockPayPreOrderObject)
            {
                try
                {
                    // A missing order makes the check below throw into the outer catch, which
                    // returns false.
                    var order = this.FirstOrDefault("where orderNo=@0", orderNo);
                    // 检查是否已支付
                    if (order.isPay == 2)
                    {
                        // 2表示已预付
                        return true;
                    }
                    // A fully paid order is treated as done, so a prepayment never downgrades
                    // isPay from 1 to 2.
                    if (order.isPay == 1)
                    {
                        //已支付
                        return true;
                    }
                    // isPay 2 marks a prepaid order. PreAmount records the full total, taken
                    // before any coupon is subtracted.
                    order.isPay = 2;
                    order.payTypePre = type;
                    order.transNoPre = transNo;
                    order.payTimePre = DateTime.Now;
                    order.PreAmount = order.totalAmount;
                    order.payTurn = 0;
                    // 更改Order的IsPay状态
                    DbHelper.CurrentDb.BeginTransaction();
                    {
                        // Only basic coupon use happens here. There is no one-unit resize, no
                        // workAmount cap and no invalidation of other coupons.
                        try
                        {
                            // 使用优惠券，更改优惠券状态
                            if (order.userDiscount != null)
                            {
                                var discount = new UserDiscountService().GetUserDiscount(order.userDiscount.ToString());
                                if (discount != null)
                                {
                                    discount.status = 1;
                                    discount.useDate = DateTime.Now;
                                    discount.orderNo = order.orderNo;
                                    DbHelper.CurrentDb.Save(discount);

                                    order.discountAmount = discount.amount;
                                    order.payAmount = order.totalAmount - order.discountAmount;
                                }

                            }
                        }
                        catch(Exception ex)
                        {
                            WxPayAPI.Log.Error(this.GetType().Name, string.Format("使用优惠券支付出错:{0}", ex.Message));

                        }
                        // 平台服务相关分成记录,预支付不需要记录
                        UpdateEnterpriseAccountInfo(type, order);
                        // No commission, provider credit or partner bonus is booked at prepayment.
                        // Only the enterprise and shipper accounts, the coupon and the order are
                        // written.
                        UpdateShipperAccountInfo(type, order);
                        DbHelper.CurrentDb.Save(order);
                        DbHelper.CurrentDb.CompleteTransaction();
                    }

                    // The shipper is notified only after the transaction commits.
                    SendMsg(order.shipperId, order.orderNo, "【预付成功】 感谢您对搬运帮的支持，请耐心等待师傅服务！", MsgGetType.司机端, order.status, order.OrderTypes);
                    return true;
                }
                catch (Exception ex)
                {
                    // Logs the error, aborts the transaction and returns false.
                    Log.Info(this.GetType().ToString(), ("订单处理结果: " + ex.Message + ex.StackTrace), "ex");
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }
        }
    }
}

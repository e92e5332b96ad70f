/*
 * Settles order payments and builds the order lists that dispatch, notification and cleanup jobs
 * read. PayPreOrder and PayOrderBargain load an order by number and return true at once when isPay
 * is already 1 or 2. Otherwise they set the pre-payment fields and, inside one DbHelper.CurrentDb
 * transaction, apply the coupon, change enterprise or shipper balances and save the order. After
 * the commit they push the order to nearby workers and send a message. Each of the two serializes
 * its callers on its own lock object. The list queries run on selfPushDataBase, which
 * initDataBaseJustForSelfPush creates on first use, and TelUser and CleanHistoryOrder act on those
 * lists by sending SMS or cancelling orders.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using Garletix.Repository.Attributes;
using Garletix.Repository.Convert;
using DbType = Garletix.Repository.DbType;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using WxPayAPI;
namespace Garletix.Content.Service
{
    public partial class OrderService : ServiceBase<Model.Order>
    {

        #region 支付 PayPreOrder
        /// <summary>
        /// 支付 PayPreOrder
        /// </summary>
        /// <param name="orderNo">orderNo</param>
        /// <param name="type">type</param>
        /// <param name="transNo">transNo</param>
        /// <returns></returns>
        public bool PayPreOrder(string orderNo, int type, string transNo)
        {
            // Holding the lock across the isPay check and the save means two PayPreOrder calls in
            // this process cannot both pass the check for the same order and charge it twice.
            // PayOrderBargain and PayPreForDy do not take this lock.
            lock (lockPayPreOrderObject)
            {
                try
                {
                    var order = FirstOrDefault("where orderNo=@0", orderNo);
                    // An isPay of 1 or 2 makes repeated payment notifications return true without
                    // changing anything. If no order matches, order is null, and the exception
                    // that follows lands in the outer catch, which returns false.
                    if (order.isPay == 2 || order.isPay == 1) return true;
                    order.isPay = 2;
                    order.payTypePre = type;
                    order.transNoPre = transNo;
                    order.payTimePre = DateTime.Now;
                    // Only orders with payTurn 0 have their status moved to 20099; for any other
                    // payTurn the status is kept.
                    if (order.payTurn == 0)
                    {
                        order.status = 20099;
                    }
                    // A booking time that is already past is moved up to the payment time. For
                    // example, bookTime 09:00 paid at 09:30 becomes 09:30.
                    if (order.bookTime < DateTime.Now)
                    {
                        order.bookTime = DateTime.Now;
                    }
                    // The order fields above are changed only in memory, so the coupon save, the
                    // account updates and the order save below commit or abort together.
                    DbHelper.CurrentDb.BeginTransaction();

                    //修改优惠券使用信息
                    try
                    {
                        // Any coupon failure is logged and swallowed, and payment goes on with the
                        // amounts unchanged. A coupon that is found is marked used (status 1) and
                        // linked to this order. payAmount becomes totalAmount minus the coupon
                        // amount, e.g. 100 - 15 = 85. This must happen before
                        // UpdateShipperAccountInfo, which charges payAmount.
                        if (order.userDiscount != null)
                        {
                            UserDiscount userDiscount = new UserDiscountService().GetUserDiscount(order.userDiscount.ToString());
                            if (userDiscount != null)
                            {
                                userDiscount.status = 1;
                                userDiscount.useDate = DateTime.Now;
                                userDiscount.orderNo = order.orderNo;
                                DbHelper.CurrentDb.Save(userDiscount);
                                order.discountAmount = userDiscount.amount;
                                order.payAmount = order.totalAmount - order.discountAmount;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error("OrderService", String.Format("使用优惠券支付出错:{0}", e.Message));
                    }

                    decimal totalAmount = order.totalAmount;

                    // The enterprise balance changes only for 担保支付 and the shipper balance only
                    // for 余额支付. When the shipper's balance is short, UpdateShipperAccountInfo
                    // throws, and the outer catch aborts the whole transaction, including the
                    // coupon update.
                    UpdateEnterpriseAccountInfo(type, order);
                    UpdateShipperAccountInfo(type, order);
                    DbHelper.CurrentDb.Save(order);
                    DbHelper.CurrentDb.CompleteTransaction();
                    // The push runs only after the commit. Parallel.Invoke with one action blocks
                    // until PushOrderMsgByDistance returns, so the message below is sent after the
                    // push.
                    Parallel.Invoke(() => PushOrderMsgByDistance(order.shipperId, order.orderNo));
                    SendMsg(order.shipperId, order.orderNo, "【预付成功】 感谢您对速达通的支持，请耐心等待师傅接单！", MsgGetType.派单, order.status, order.OrderTypes);
                    return true;
                }
                catch (Exception e)
                {
                    // Any failure is logged at Info level with its stack trace, the open
                    // transaction is aborted, and the caller receives false rather than an
                    // exception.
                    Log.Info(GetType().ToString(), "订单处理结果: " + e.Message + e.StackTrace, "");
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }
        }
        #endregion

        #region 支付 PayOrderBargain
        /// <summary>
        /// 支付 PayOrderBargain
        /// </summary>
        /// <param name="orderNo">orderNo</param>
        /// <param name="type">type</param>
        /// <param name="transNo">transNo</param>
        /// <returns></returns>
        public bool PayOrderBargain(string orderNo, int type, string transNo)
        {
            // This lock object is separate from PayPreOrder's, so a pre-order payment and a
            // bargain payment can run at the same time.
            lock (lockPayBargainOrderObject)
            {
                try
                {
                    var order = FirstOrDefault("where orderNo=@0", orderNo);

                    if (order.isPay == 2 || order.isPay == 1) return true;
                    order.isPay = 2;
                    order.payTypePre = type;
                    order.transNoPre = transNo;
                    order.payTimePre = DateTime.Now;
                    // Unlike PayPreOrder, the status here ignores payTurn. 壹平物流 orders get 20099
                    // and all other order types get 0.
                    order.status = (order.OrderTypes == (int)OrderType.壹平物流) ? 20099 : 0;
                    if (order.bookTime < DateTime.Now)
                    {
                        order.bookTime = DateTime.Now;
                    }
                    DbHelper.CurrentDb.BeginTransaction();
                    decimal totalAmount = order.totalAmount;
                    // The shipper is loaded, has SpecialBusinessId cleared to Guid.Empty, and is
                    // saved for every pay type, not only for balance payments.
                    var userShipper = new UserShipperService().GetById(order.shipperId.ToString());
                    userShipper.SpecialBusinessId = Guid.Empty;
                    if (type.Equals((int)PayType.余额支付))
                    {
                        // A balance payment charges packageAmount for 壹起紧急 orders and PreAmount
                        // for the others. For example, with PreAmount 50 and a balance of 40 the
                        // call throws and the transaction is aborted; with a balance of 120 the
                        // balance becomes 70, and 70 is recorded in the charge log.
                        decimal amount = order.OrderTypes == (int)OrderType.壹起紧急 ? order.packageAmount : order.PreAmount;
                        if (userShipper.totalBalance < amount)
                        {
                            throw new ObreliaExecptionExt("用户余额不足");
                        }
                        userShipper.totalBalance = userShipper.totalBalance - amount;
                        new UserShipperChargeLogService().Insert(new UserShipperChargeLog()
                        {
                            orderTradeNo = order.orderNo,
                            userId = order.shipperId,
                            type = (int)UserAccountType.订单扣费,
                            city = userShipper.city,
                            status = 1,
                            amount = amount,
                            payType = order.payType,
                            remorks = "用户支付定金" + order.OrderTypes.ToString(),
                            createTime = DateTime.Now,
                            totalBalance = userShipper.totalBalance
                        });
                    }

                    DbHelper.CurrentDb.Save(userShipper);
                    DbHelper.CurrentDb.Save(order);
                    DbHelper.CurrentDb.CompleteTransaction();
                    // Order types whose value is up to 壹平物流 are pushed synchronously by distance.
                    // 壹起紧急 orders are pushed to nearby workers on a background task. Any other
                    // type gets no push but still receives the message.
                    if (order.OrderTypes <= (int)OrderType.壹平物流)
                    {
                        Parallel.Invoke(() => PushOrderMsgByDistance(order.shipperId, order.orderNo));
                    }
                    else if (order.OrderTypes == (int)OrderType.壹起紧急)//推送附近师傅
                    {
                       // The task is started and not awaited, so this method neither waits for the
                       // worker push nor sees its exceptions.
                       Task.Factory.StartNew(() => PushWorkerOrderMsgByDistance(order.shipperId, order.orderNo));
                    }
                    SendMsg(order.shipperId, order.orderNo, "【预付成功】 感谢您对速达通的支持，请耐心等待师傅接单！", MsgGetType.派单, order.status, order.OrderTypes);
                    return true;
                }
                catch (Exception e)
                {
                    Log.Error("payorderBargain", e.Message + e.StackTrace);
                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }
        }
        #endregion

        #region 抖音测试订单支付 PayPreForDy
        /// <summary>
        /// Marks the order paid with the same isPay guard and pre-payment fields as PayPreOrder,
        /// but takes no lock, opens no transaction, touches no coupon or balance and pushes
        /// nothing. With payTurn 0, only the three listed order types have their status set to 0;
        /// any other type keeps its status.
        /// </summary>
        public bool PayPreForDy(string orderNo, int type, string transNo)
        {

            var order = FirstOrDefault("where orderNo=@0", orderNo);
            if (order.isPay == 2 || order.isPay == 1) return true;
            order.isPay = 2;
            order.payTypePre = type;
            order.transNoPre = transNo;
            order.payTimePre = DateTime.Now;
            if (order.payTurn == 0)
            {
                if (order.OrderTypes == (int)OrderType.壹平快送)
                {
                    order.status = 0;
                }
                else if (order.OrderTypes == (int)OrderType.壹平物流)
                {
                    order.status = 0;
                }
                else if (order.OrderTypes == (int)OrderType.壹起紧急)
                {
                    order.status = 0;
                }
            }
            if (order.bookTime < DateTime.Now)
            {
                order.bookTime = DateTime.Now;
            }

            // Only this single save persists the changes, and the method returns true even when
            // isPay was just set here for the first time.
            DbHelper.CurrentDb.Save(order);
            return true;

        }
        #endregion
        #region AddScanOrder
        /// <summary>
        /// AddScanOrder
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="star">star</param>
        /// <param name="end">end</param>
        /// <param name="amount">amount</param>
        /// <param name="tel">tel</param>
        /// <returns></returns>
        public Model.ScanOrder AddScanOrder(string userid, string star, string end, decimal amount, string tel)
        {
            // Builds a QR-code order with a number from Utils.GetOrderNumber and inserts it
            // straight away, outside any transaction. userid must convert to a Guid through
            // ToGuid.
            Model.ScanOrder order = new ScanOrder();
            order.userId = userid.ToGuid();
            order.starAddress = star;
            order.endAddress = end;
            order.amount = amount;
            order.tel = tel;
            order.no = Utils.GetOrderNumber();
            order.createTime = DateTime.Now;
            DbHelper.CurrentDb.Insert(order);
            return order;
        }
        #endregion
        #region 订单隐私解绑
        /// <summary>
        /// 订单隐私解绑
        /// </summary>
        /// <param name="orderNo">orderNo</param>
        /// <returns>void</returns>
        private void OrderPrivateUnBind(string orderNo)
        {
            // Any exception from unbinding the order's privacy setting is swallowed, so a caller
            // continues whether or not the unbind worked.
            try
            {
                new OrderPrivacySettingService().UnBind(orderNo);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region 支付二维码订单 PayScanOrder
        /// <summary>
        /// 支付二维码订单 PayScanOrder
        /// </summary>
        /// <param name="orderNo">orderNo</param>
        /// <param name="transNo">transNo</param>
        /// <returns></returns>
        public bool PayScanOrder(string orderNo, string transNo)
        {
            // The flag records whether BeginTransaction ran, so an exception thrown during the
            // lookup or the payCount check does not trigger an abort.
            bool inTransaction = false;
            try
            {
                var model = DbHelper.CurrentDb.FirstOrDefault<Model.ScanOrder>("where no=@0", orderNo);
                // A payCount above zero means the scan order was already credited, so a repeated
                // callback returns true without crediting again. A missing order makes model null,
                // and that error is rethrown through the catch.
                if (model.payCount > 0)
                {
                    return true;
                }
                DbHelper.CurrentDb.BeginTransaction();
                inTransaction = true;
                model.payCount += 1;
                var business = new UserBusinessService().GetById(model.userId.ToString());
                UserBusiness business1 = new UserBusiness();
                decimal am = model.amount;
                // The same amount is added to four business totals. For example, a 30 scan payment
                // raises totalAmount, totalBalance, offBalance and offAmount by 30 each.
                business.totalAmount += model.amount;
                business.totalBalance += model.amount;
                business.offBalance += model.amount;
                business.offAmount += model.amount;
                // The account log copies the business totals after the credit, so offAmount and
                // totalBalance already include this payment, while onAmount is unchanged. The
                // transaction number is stored in remark.
                AccountLog log = new AccountLog();
                log.amount = model.amount;
                log.createTime = DateTime.Now;
                log.fromUser = "微信扫码";
                log.giveby = (int)Giveby.Auto;
                log.orderNo = model.no;
                log.remark = transNo;
                log.type = (int)AccountOpType._02;
                log.userId = model.userId;
                log.userType = 2;
                log.parentId = business.id;
                log.parentName = business.name;
                log.onAmount = business.onAmount;
                log.offAmount = business.offAmount;
                log.totalBalance = business.totalBalance;

                DbHelper.CurrentDb.Save(model);
                DbHelper.CurrentDb.Save(business);

                DbHelper.CurrentDb.Insert(log);
                DbHelper.CurrentDb.CompleteTransaction();
                return true;
            }
            catch (Exception e)
            {
                // Errors are rethrown to the caller after a transaction that has already been
                // started is aborted.
                if (inTransaction) DbHelper.CurrentDb.AbortTransaction();
                // The new exception carries only the original message, so callers see
                // ObreliaExecptionExt and not the original exception type.
                throw new ObreliaExecptionExt(e.Message);
            }
        }
        #endregion

        #region updateEnterpriseAccountInfo
        /// <summary>
        /// updateEnterpriseAccountInfo
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="order">order</param>
        public void UpdateEnterpriseAccountInfo(int type, Model.Order order)
        {
            // Only 担保支付 changes the company balance. The deduction is totalAmount, or totalAmount
            // minus PreAmount for 壹平物流 orders with status above 20600, floored at 0. For example,
            // total 300, PreAmount 100 and status 20700 deduct 200.
            if (type.Equals((int)PayType.担保支付))
            {
                decimal needPayamount = order.totalAmount;
                if (order.OrderTypes == (int)OrderType.壹平物流 && order.status > 20600)
                {
                    needPayamount = order.totalAmount - order.PreAmount;
                }
                if (needPayamount < 0)
                {
                    needPayamount = 0;
                }
                EnterpriseSetting en = new EnterpriseSettingService().GetModel(order.companyId.ToGuid());
                en.balance -= needPayamount;
                DbHelper.CurrentDb.Save(en);
            }
        }
        #endregion
        #region updateShipperAccountInfo
        /// <summary>
        /// updateShipperAccountInfo
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="order">order</param>
        public void UpdateShipperAccountInfo(int type, Model.Order order)
        {
            // The shipper record is loaded, has SpecialBusinessId cleared and is saved for every
            // pay type. Callers inside a transaction therefore include this save in their commit.
            var userShipper = new UserShipperService().GetById(order.shipperId.ToString());
            userShipper.SpecialBusinessId = Guid.Empty;
            if (type.Equals((int)PayType.余额支付))
            {
                // The charge starts from payAmount. PreAmount is subtracted for 壹平物流 above status
                // 20600 or 壹平快送 above 10900, and packageAmount for 壹起紧急 above 30600. A negative
                // result becomes 0. For example, payAmount 80 with PreAmount 100 charges 0, and a
                // charge log with amount 0 is still written.
                decimal needPayamount = order.payAmount;
                if ((order.OrderTypes == (int)OrderType.壹平物流 && order.status > 20600) || (order.OrderTypes == (int)OrderType.壹平快送 && order.status > 10900))
                {
                    needPayamount = order.payAmount - order.PreAmount;
                }
                if (order.OrderTypes == (int)OrderType.壹起紧急 && order.status > 30600)
                {
                    needPayamount = order.payAmount - order.packageAmount;
                }
                if (needPayamount < 0)
                {
                    needPayamount = 0;
                }
                // A balance below the charge throws before anything is deducted. The exception
                // propagates to the caller, whose catch aborts the transaction.
                if (userShipper.totalBalance < needPayamount)
                {
                    throw new ObreliaExecptionExt("用户余额不足");
                }
                userShipper.totalBalance = userShipper.totalBalance - needPayamount;
                new UserShipperChargeLogService().Insert(new UserShipperChargeLog()
                {
                    orderTradeNo = order.orderNo,
                    userId = order.shipperId,
                    type = (int)UserAccountType.订单扣费,
                    city = userShipper.city,
                    status = 1,
                    amount = needPayamount,
                    payType = order.payType,
                    remorks = "用户支付订单",
                    createTime = DateTime.Now,
                    totalBalance = userShipper.totalBalance
                });
            }
            DbHelper.CurrentDb.Save(userShipper);
        }
        #endregion



        /// <summary>
        /// 获取待确认订单（快抢接单）
        /// </summary>
        /// <returns></returns>
        public List<Model.Order> GetWaitSnapList(int orderFromtype, DateTime? bookTime = null)
        {
            // Keeps orders with status 0 or 20099 that are neither cancelled nor under review.
            // With no bookTime argument, it also keeps only immediate orders (bookType 1) created
            // in the last two hours and booked orders (bookType 2) whose time is still ahead. For
            // example, at 14:00 that means created at or after 12:00, or booked after 14:00. A
            // bookTime argument only turns this window off; its value is never read.
            try
            {
                StringBuilder strWhere = new StringBuilder();
                strWhere.Append(@" where (status=0 or status=20099) and cancelStatus=0 and reviewStatus=0");
                if (bookTime == null)
                {
                    strWhere.Append(String.Format(@" and ((bookType = 1 and createTime >= '{0}') or (bookType = 2 and bookTime > '{1}'))", DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                // An orderFromtype of 0 means no TerminalType filter. Any other value is written
                // into the clause as an integer.
                if (orderFromtype != 0)
                {
                    strWhere.Append($" and TerminalType={orderFromtype}");
                }
                // The fetch runs on the separate selfPushDataBase, not CurrentDb. Any exception is
                // passed to CurrentDb.OnException, and the method then returns null.
                initDataBaseJustForSelfPush();
                using (selfPushDataBase)
                {
                    return selfPushDataBase.Fetch<Model.Order>(strWhere.ToString());
                }
            }
            catch (Exception ex)
            {
                GC.Collect();
                DbHelper.CurrentDb.OnException(ex);
            }
            finally
            {
                GC.Collect();
            }
            return null;
        }
        public List<Model.Order> GetWaitSnapWorkerOrderList()
        {
            try
            {
                StringBuilder strWhere = new StringBuilder();
                // The join keeps only type-3 orders with status 0 that are not cancelled and that
                // have a row in snapOrderTbl. The one-hour bound (1.0/24 day) is always wider than
                // the one-minute bound (1.0/1440 day), so only orders created in the last minute
                // are returned.
                strWhere.Append(@"select  o.*  from [Order] o left join snapOrderTbl s on o.orderNo=s.orderNo where o.status=0  and o.cancelStatus=0 and o.ordertypes=3 and  O.createTime>GETDATE()- 1.0/24  and  s.orderNo is not null and   O.createTime>GETDATE()-1.0/1440");
                initDataBaseJustForSelfPush();
                using (selfPushDataBase)
                {
                    return selfPushDataBase.Fetch<Model.Order>(strWhere.ToString());
                }
            }
            catch (Exception ex)
            {
                GC.Collect();
                DbHelper.CurrentDb.OnException(ex);
            }
            finally
            {
                GC.Collect();
            }
            return null;
        }
        /// <summary>
        /// 超时未接取消
        /// </summary>
        /// <returns>List&lt;Model.Order&gt;</returns>
        public List<Model.Order> GetOrderCanceledList(int timeInterval)
        {
            // The hour offset is bound as parameter @0. The query selects type-2 orders at 20099
            // and type-1 orders at 0 whose cancel time has arrived. With issetcancletime 0 that is
            // cancletime plus timeInterval hours; with 1 it is cancletime itself. For example,
            // timeInterval 2 and cancletime 10:00 with the flag at 0 qualify from 12:00.
            string sql = string.Format(@"SELECT * FROM [Order] O  WHERE ((O.status=20099 and ordertypes=2) or (O.status=0 and ordertypes=1)) and ((DATEADD(HOUR,@0,cancletime) <= GETDATE() and issetcancletime=0) or (cancletime <= GETDATE() and issetcancletime=1))  AND cancelStatus = " + ((int)CancelStatus.No) + " ", timeInterval);
            return Query<Model.Order>(sql, timeInterval).ToList();
        }

        /// <summary>
        /// 创建3到20分钟内仍未接的订单，短信通知附近师傅
        /// </summary>        
        public void TelUser()
        {
            // A null or empty result from the 3-to-20-minute query makes this run send nothing.
            List<Model.Order> lis = GetNoSnapListMinute3();

            if (lis != null && lis.Any())
            {
                foreach (Model.Order item in lis)
                {
                    // Only uncancelled orders with no businessTel are handled, so orders that
                    // already have one are skipped.
                    if (item.cancelStatus == 0 && string.IsNullOrEmpty(item.businessTel))
                    {
                        int sysTel = item.SysTel;
                        // For 壹起紧急 orders the search radius grows with the call count: 10 normally
                        // and 20 once SysTel is 1. Other order types always search a fixed radius
                        // of 30.
                        decimal getRange = 10;
                        //根据拨打电话次数  确定 半径 进行派单
                        if (sysTel == 1)
                        {
                            getRange = 20;
                        }
                        if (item.OrderTypes == (int)OrderType.壹起紧急)
                        {
                            // The nearby workers' phone numbers are joined with commas into one
                            // SMS batch.
                            List<Model.UserWorker> tsekblist = new UserWorkerService().GetNearVip(item.areaName, item.carType, item.bookType, item.lng, item.lat, getRange, item.bookTime,
                                item.needManual, 0, item.orderNo, false, true);

                            if (tsekblist.Any())
                            {
                                List<string> lstTels = new List<string>();
                                foreach (Model.UserWorker model in tsekblist)
                                {
                                    lstTels.Add(model.tel);
                                }
                                var strTels = String.Join(",", lstTels);
                                Log.Info("systel"+ item.orderNo, strTels, "sysTel");
                                ZtSms.sendSms("来订单啦！赶紧登录速达通工人端接单吧，先到先得哦，记得一定要在线上完成订单哟！", strTels);
                                // systel goes up by one and telUserCount becomes the earlier count
                                // plus the number notified, e.g. 3 + 5 = 8. Both change only when
                                // someone was found. The source query drops orders once systel
                                // reaches 2.
                                var rs = DbHelper.CurrentDb.Execute("update [Order] set systel=systel+1,telUserCount=@0 where id=@1 ", tsekblist.Count + item.TelUserCount, item.id);
                            }
                        }
                        else
                        {
                            List<Model.UserBusiness> lsttek = new UserBusinessService().GetNearVipDriverList(item.areaName, item.carType, item.bookType, item.lng, item.lat, 30, item.bookTime,
                                item.needManual, 0, item.orderNo, false, true);

                            if (lsttek.Any())
                            {
                                List<string> lstTels = new List<string>();
                                foreach (Model.UserBusiness model in lsttek)
                                {
                                    lstTels.Add(model.tel);
                                }
                                var strTels = String.Join(",", lstTels);
                                Log.Info("systel" + item.orderNo, strTels, "sysTel");
                                // In this branch the order row is updated before the SMS is sent,
                                // whereas the worker branch sends first. The counter arithmetic is
                                // the same.
                                var rs = DbHelper.CurrentDb.Execute("update [Order] set systel=systel+1,telUserCount=@0 where id=@1 ", lsttek.Count + item.TelUserCount, item.id);
                                ZtSms.sendSms("来订单啦！赶紧登录速达通司机端接单吧，先到先得哦，记得一定要在线上完成订单哟！", strTels);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取创建3到20分钟内的未接订单
        /// </summary>
        /// <returns></returns>
        public List<Model.Order> GetNoSnapListMinute3()
        {
            try
            {
                StringBuilder strWhere = new StringBuilder();
                // Selects orders created between 3 and 20 minutes ago, both ends inclusive. For
                // example, an order created at 10:00 qualifies from 10:03 to 10:20, provided it is
                // uncancelled and has systel below 2.
                strWhere.Append(@"SELECT * FROM [Order] O  WHERE ((O.status=20099 and ordertypes=2) or (O.status=0 and ordertypes=3) or (O.status=0 and ordertypes=1)) and DATEADD(minute,3,createtime) <= GETDATE() and DATEADD(minute,20,createtime) >= GETDATE()  AND cancelStatus = 0 and systel<2  ");

                initDataBaseJustForSelfPush();
                using (selfPushDataBase)
                {
                    return selfPushDataBase.Fetch<Model.Order>(strWhere.ToString());
                }
            }
            catch (Exception ex)
            {
                GC.Collect();
                DbHelper.CurrentDb.OnException(ex);
            }
            finally
            {
                GC.Collect();
            }
            return null;
        }
        /// <summary>
        /// 大于10分钟获取未接订单
        /// </summary>
        /// <returns></returns>
        public List<Model.Order> GetNoSnapListMinute10()
        {
            try
            {
                StringBuilder strWhere = new StringBuilder();
                // Selects orders created at least 10 and under 300 minutes ago, with systel 0 or
                // 1, and only for a single fixed areaName in the query text.
                strWhere.Append(@"SELECT * FROM [Order] O  WHERE ((O.status=20099 and ordertypes=2) or (O.status=0 and ordertypes=3) or (O.status=0 and ordertypes=1)) and DATEADD(minute,10,createtime) <= GETDATE() and DATEADD(minute,300,createtime) > GETDATE()  AND cancelStatus = 0 and  systel>=0 and systel<2  and areaName='成都市'");

                initDataBaseJustForSelfPush();
                using (selfPushDataBase)
                {
                    return selfPushDataBase.Fetch<Model.Order>(strWhere.ToString());
                }
            }
            catch (Exception ex)
            {
                GC.Collect();
                DbHelper.CurrentDb.OnException(ex);
            }
            finally
            {
                GC.Collect();
            }
            return null;
        }







        public void CleanHistoryOrder(int leave)
        {

            int scanMinute = leave;
            try
            {
                StringBuilder strWhere = new StringBuilder();
                
                // The bulk cancel sets cancelStatus to 1 when IsSetCancleTime is 1 and to 3
                // otherwise, and also stamps the remark and finishTime.
                strWhere.Append(@"update [order] set cancelStatus =(case when IsSetCancleTime=1 then 1 else 3 end),CancelRemarks =@0,finishTime = GETDATE()");
                // Only unpaid orders are cancelled: isPay 0, no transNoPre and still cancelStatus
                // 0.
                strWhere.Append(@"where ((status=0 and ordertypes=3) or (status<=0 and ordertypes=1) or (status<=0 and ordertypes=2)) and isPay=0 and transNoPre is null and  cancelStatus=0 ");
                strWhere.Append(@"and ((DATEADD(MINUTE,@1,cancleTime) <= GETDATE() and isSetcancleTime=0) or (cancleTime <= GETDATE() and isSetcancleTime=1))");

                initDataBaseJustForSelfPush();
                using (selfPushDataBase)
                {
                    // The offset for @1 is a fixed 90 minutes, not leave. For example, cancleTime
                    // 10:00 with isSetcancleTime 0 is cancelled from 11:30, while a set cancleTime
                    // is used as it stands.
                    selfPushDataBase.Execute(strWhere.ToString(), "订单长时间未处理,系统自动取消", 90);
                }

                // The second pass treats leave as hours through GetOrderCanceledList and cancels
                // each returned order with CancelJobOrder. An exception from any one order stops
                // the loop and goes to the catch.
                var list = GetOrderCanceledList(leave);
                foreach (var item in list)
                {
                    var cancelResult = CancelJobOrder(item.shipperId, item.orderNo, "订单长时间未处理,系统自动取消");
                }
                   
            }

            catch (Exception ex)
            {
                GC.Collect();
                DbHelper.CurrentDb.OnException(ex);
            }
            finally
            {
                GC.Collect();
            }

        }

        /// <summary>
        /// The "sqlserver" database object is created only while the field is null, so later calls
        /// reuse whatever object the field holds.
        /// </summary>
        public void initDataBaseJustForSelfPush()
        {
            if (selfPushDataBase == null)
            {
                selfPushDataBase = new Repository.Database("sqlserver");
            }
        }





        /// <summary>
        /// 处理能不能进行替换useid,执行语句为空，是因为之前所关联订单被完结
        /// </summary>
        /// <param name="oldUserId"></param>
        /// <param name="newUserId"></param>
        /// <param name="newUserName"></param>
        public bool UpdateHistoryOrderByThirdPlatform(string oldUserId, string newUserId, string newUserName)
        {
            // An order counts as active when it is not cancelled and its status falls in 1–10900,
            // 20100–20600 or 30100–30600. For example, 20600 is included and 20601 is not.
            IEnumerable<Model.Order> query = Query<Model.Order>("SELECT * FROM [Order] WHERE shipperId =@0 AND ((status >0 AND status<10901) or (status >=20100 AND status<20601) or (status >=30100 AND status<30601)) AND cancelStatus =0", oldUserId);
            if (query == null || query.ToList()?.Count <= 0)
            {
                // With no active orders there is nothing to move, so the call reports success.
                return true;
            }
            // The update uses the same filter as the query and returns true only when at least one
            // row changed its shipperId and shipperName.
            bool isSuccess = Execute(@"UPDATE [Order] SET shipperId =@0,shipperName=@1 WHERE shipperId=@2 AND ((status >0 AND status<10901) or (status >=20100 AND status<20601) or (status >=30100 AND status<30601)) AND cancelStatus =0 ", newUserId, newUserName, oldUserId) > 0 ? true : false;
            return isSuccess;
        }


        #region GetOrderTreasureList 快抢订单
        /// <summary>
        /// 快抢订单
        /// </summary>
        /// <param name="userid">求师傅id</param>
        /// <returns></returns>
        public List<Model.Order> GetOrderTreasureListNew(string userid, string carType, string areaName, int isShowBanjiaOrder, string otherCar="", decimal lng = 0, decimal lat = 0, int baseStatus = 0,bool isvip=false)
        {
            // An empty areaName is replaced with a fixed placeholder text, so the city queries
            // below match only orders stored with that text.
            if (string.IsNullOrEmpty(areaName))
            { areaName = "未知城市"; }
                List<Model.Order> result = new List<Model.Order>();
            if (baseStatus == (int)OrderTreasureStatusEnum.New)
            {
                // In New mode the list holds up to allowOrderCount type 1 and type 2 orders that
                // are open to everyone and not under review. Open, uncancelled orders come first,
                // then the newest. The first pass takes same-city orders booked within 12 hours.
                int limitCount = allowOrderCount;
                DateTime startDate = DateTime.Now.AddHours(-2400);//拉到未接订单

                var lstScano = Query<Model.Order>(
                    string.Format(@"select top {0} * from [Order] o where ordertypes in (1,2) and areaName=@areaName and O.bookTime>=@startTime and O.reviewStatus=0 and O.status>-1 and specialBusinessId is null and (specialworkerids='' or specialworkerids is null)  order by (case when status=0 and cancelStatus=0 then 0 else 1 end) asc,createtime desc", limitCount)
                    , new
                    {
                        startTime = DateTime.Now.AddHours(-12),
                        areaName = areaName
                    }).ToList();
                result.AddRange(lstScano);
                if (result.Count >= limitCount)
                    return result;

                #region 通过城市过滤
                int surplus = limitCount - result.Count;
                // The second pass repeats the city query with a 24-hour window, and orders already
                // found are dropped by orderNo. For example, with limitCount 20, if 8 orders come
                // from 12 hours and 14 from 24 hours, of which 8 repeat, the result has 14.
                var lst = Query<Model.Order>(
                   string.Format(@"select top {0} * from [Order] o where ordertypes in (1,2) and areaName=@areaName and O.bookTime>=@startTime and O.reviewStatus=0 and O.status>-1 and specialBusinessId is null and (specialworkerids='' or specialworkerids is null)  order by (case when status=0 and cancelStatus=0 then 0 else 1 end) asc,createtime desc", limitCount)
                   , new
                   {
                       startTime = DateTime.Now.AddHours(-24),
                       areaName = areaName
                   }).ToList();

                // result is replaced with the 12-hour list before the 24-hour orders not already
                // in it are added.
                result = lstScano;

                result.AddRange(lst.Where(o => !lstScano.Any(s => s.orderNo == o.orderNo)).ToList());
                #endregion
                if (result.Count >= limitCount)
                    return result;
                #region 不通过城市过滤
                // The final pass fills the remaining slots from any city within 24 hours.
                // Continuing the example, it fetches 6. When the result is not empty, its order
                // numbers are excluded through the IN list.
                surplus = limitCount - result.Count;
                if (result.Count > 0)
                {
                        var lst2 = Query<Model.Order>(
                                string.Format(@"select top {0} * from [Order] o where ordertypes in (1,2) and O.bookTime>=@startTime and O.reviewStatus=0 and O.status>-1 and specialBusinessId is null and (specialworkerids='' or specialworkerids is null)  and orderNo not in (@orderNos) order by (case when status=0 and cancelStatus=0 then 0 else 1 end) asc,createtime desc", surplus)
                                , new
                                {
                                    startTime = DateTime.Now.AddHours(-24),
                                    orderNos = ((from c in result select c.orderNo).ToList<string>())
                                }).ToList();
                    result.AddRange(lst2);
                }
                else
                {
                    var lst3 = Query<Model.Order>(
                            string.Format(@"select top {0} * from [Order] o where ordertypes in (1,2) and O.bookTime>=@startTime and O.reviewStatus=0 and O.status>-1 and specialBusinessId is null and (specialworkerids='' or specialworkerids is null)  order by (case when status=0 and cancelStatus=0 then 0 else 1 end) asc,createtime desc", surplus)
                            , new
                            {
                                startTime = DateTime.Now.AddHours(-24)
                            }).ToList();

                    result.AddRange(lst3);
                }
                #endregion

                return result;
            }
            else
            {
                // Otherwise the accepted car types combine the comma-separated carType and
                // otherCar lists with the codes of up to 10 approved (status 1) job checks.
                // int.Parse throws on any entry that is not a number.
                var carTypes = new List<int>();
                //加入自己等级
                carTypes.AddRange(carType.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(t => int.Parse(t)));//本级接单
                //加入附带等级
                carTypes.AddRange(otherCar.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(t => int.Parse(t)));
                var canJobCarTypeNos= Repository.DbHelper.CurrentDb.Fetch<int>("select code from CarTypeDictionary where id in (select top 10 workerTypeId from UserDriverJobCheck where userId=@userId and status=1)", new
                {
                    userId = userid
                });
                carTypes.AddRange(canJobCarTypeNos);

                List<string> lstorder = new List<string>();
                // Collects up to 10 same-city order numbers booked within 7 days that match a car
                // type and are either unreserved or reserved for this user. Open, uncancelled
                // orders are listed first.
                lstorder = Query<string>(@"SELECT top 10 OrderNo FROM [order] O WITH(NOLOCK)  WHERE O.bookTime>=GETDATE()-7
                            AND O.reviewStatus=0 and  O.status>-1 
                            AND  O.carType in(@carType) and O.areaName=@areaName AND (specialBusinessId=@specialBusinessId or specialBusinessId is null)
                            order by (case when status=0 and cancelStatus=0 then 0 else 1 end) asc,createtime desc
                                ", new
                               {
                                   carType = carTypes.Distinct().ToList(),
                                   areaName = areaName,
                                   specialBusinessId = userid
                               }).ToList();
                // Up to 50 order numbers near lng and lat are added, sorted descending as strings,
                // and then duplicates are removed from the combined list.
                List<string> nocitylst = GetGeoOrderList(lng, lat).OrderByDescending(t => t).Take(50).ToList();
                if (nocitylst != null && nocitylst.Count > 0)
                {
                    lstorder.AddRange(nocitylst);
                }

                lstorder = lstorder.Distinct().ToList();
                // With no candidate numbers the method returns an empty list rather than null.
                if (!lstorder.Any() || lstorder.Count == 0)
                {
                    return new List<Model.Order>();
                }
                else if (lstorder.Count > 0)
                {
                    // The final query re-checks every filter on the candidate numbers. Type-1
                    // orders must be in the caller's city, while type-2 orders may come from any
                    // city. At most 10 are returned.
                    var resultlst = Query<Model.Order>(@"select top 10 * from [Order] O where ordertypes in (1,2) and ((ordertypes = 1 and areaName = @areaName)  or ordertypes != 1) and orderNo in (@ordernos) and O.bookTime>=GETDATE()-7
                            AND O.reviewStatus=0 and  O.status>-1 
                            AND (specialBusinessId=@specialBusinessId or specialBusinessId is null) and carType in(@carType)
                                order by (case when status=0 and cancelStatus=0 then 0 else 1 end) asc,createtime desc
                        ", new
                         {
                             ordernos = lstorder,
                             areaName = areaName,
                             specialBusinessId = userid,
                             carType = carTypes.Distinct().ToList()
                         }).ToList();

                    return resultlst;
                }
                else
                {
                    var resultlst = Query<Model.Order>(@"select top 10 * from [Order] O where ordertypes in (1,2) and O.bookTime>=GETDATE()-7
                            AND O.reviewStatus=0 and  O.status>-1 
                            AND (specialBusinessId=@specialBusinessId or specialBusinessId is null) and carType in(@carType)
                                order by (case when status=0 and cancelStatus=0 then 0 else 1 end) asc,createtime desc
                        ", new
                                 {
                                     areaName = areaName,
                                     specialBusinessId = userid,
                                     carType = carTypes.Distinct().ToList()  //车型限制
                                 }).ToList();
                    return resultlst;
                }
            }
        }
        #endregion

    }
}

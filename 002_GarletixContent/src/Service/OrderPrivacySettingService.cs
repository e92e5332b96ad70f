/*
 * Manages masked-number (AXB) bindings between an order's shipper phone and driver phone, keeping
 * a local OrderPrivacySetting row per binding made through the AliyunDyplsapiAXB client.
 * PrivacyOrderTel is the entry point. It releases bindings of finished or cancelled orders, marks
 * stale local rows as cleared and checks the area and car-type setting. It then unbinds one
 * conflicting binding and either extends the order's existing binding through UpdateBind or
 * creates one through Bind. Bind stores the remote SubsId and SecretNo in an
 * OrderPrivacyAlidyContext row, which UnBind and UpdateBind read back. isOpen tells whether a
 * masked number came back; otherwise FinalResult returns a real phone, and Bind's retry count
 * lives in the instance field tempCount, reset before each new bind.
 */
using Garletix.Common;
using Garletix.Common.AliyunDyplsapi.AXB;
using static Garletix.Common.DTEnums;
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Aliyun.Acs.Dyplsapi.Model.V20170525;

namespace Garletix.Content.Service
{
    // 订单隐私绑定设置
    public class OrderPrivacySettingService : ServiceBase<OrderPrivacySetting>
    {
        /// <summary>
        /// 最多尝试次数
        /// </summary>
        const int canTryCount = 3;

        /// <summary>
        /// 隐私号码池Key
        /// </summary>
        const string orderPrivacyPoolKey = "YOUR_POOL_KEY";

        /// <summary>
        /// Counts BIND_CONFLICT retries in Bind, which stop at canTryCount; reset before each new
        /// bind.
        /// </summary>
        int tempCount = 0;
        /// <summary>
        /// 手机正则
        /// </summary>
        string phoneReg = "^1[3456789][0-9]{9}$";

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrderPrivacySetting GetModelById(Guid id)
        {
            string sql = " WHERE id=@0";
            return FirstOrDefault(sql, id);
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(OrderPrivacySetting model)
        {
            Insert(model);
        }

        /// <summary>
        /// 根据订单号匹配绑定隐私号码
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        private OrderPrivacySetting GetModelByOrderNo(string orderNo)
        {
            // Only active rows (status 0) match, so an order whose binding was released or cleared
            // gives null, which UnBind treats as nothing to do.
            return FirstOrDefault(@"SELECT * FROM OrderPrivacySetting WHERE orderNo =@0 AND status =0", orderNo);
        }

        /// <summary>
        /// 获取状态为初始状态/且已经到期[2分钟]
        /// </summary>
        /// <returns></returns>
        private List<OrderPrivacySetting> GetModelListByStaus()
        {
            return Query<OrderPrivacySetting>(@"SELECT * FROM OrderPrivacySetting WHERE status =0 AND DATEADD(MINUTE,2,timeout)<=GETDATE() AND (updateTime IS NULL OR DATEADD(MINUTE,2,updateTime)<=GETDATE())").ToList();
        }

        /// <summary>
        /// 更改未解绑的订单状态
        /// </summary>
        private void UpdateModelStatus()
        {
            // Marks as cleared (status 1) each active row whose timeout passed at least one minute
            // ago and that was not updated in the last minute; a binding made at 10:00 has a 10:10
            // timeout and, unless UpdateBind extends it, is cleared from 10:11. Only the local row
            // changes, no remote call is made.
            Execute($@"UPDATE OrderPrivacySetting SET status=1,remorks='历史绑定清理',updateTime=GETDATE() WHERE status =0 AND DATEADD(MINUTE,1,timeout)<=GETDATE() AND (updateTime IS NULL OR DATEADD(MINUTE,1,updateTime)<=GETDATE())");
        }

        /// <summary>
        /// 根据货主电话与司机电话 匹配 判断是否存在已经绑定的虚拟号码
        /// </summary>
        /// <returns></returns>
        private List<OrderPrivacySetting> GetListByDriverPhone(string driverTel, string shipperTel)
        {
            // Either phone of the order may appear in either column, so a binding sharing only the
            // driver's or only the shipper's number also matches.
            return Query<OrderPrivacySetting>(@"SELECT * FROM OrderPrivacySetting WHERE ((driverTel =@0 OR shipperTel=@0) OR (driverTel =@1 OR shipperTel=@1)) AND status= 0", driverTel, shipperTel).ToList();
        }

        /// <summary>
        /// 完成订单隐藏 AXB调用
        /// </summary>
        /// <param name="type"></param>
        /// <param name="order"></param>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        public string PrivacyOrderTel(UserTypeEnum type, Order order, out bool isOpen)
        {
            try
            {
                // Without an order or a businessId no binding is attempted; isOpen is false and an
                // empty string comes back, not a phone number.
                if (order == null || !order.businessId.HasValue)
                {
                    isOpen = false;
                    return string.Empty;
                }
                AliyunDyplsapiAXB aliyunDyplsapiAXB = new AliyunDyplsapiAXB();

                // 订单已完成或取消 取消隐私绑定关系
                if (order.cancelStatus == (int)CancelStatusEnum.WeiWan ||
                    order.cancelStatus == (int)CancelStatusEnum.YinWan ||
                    order.cancelStatus == (int)CancelStatusEnum.YiWan ||
                    order.status == (int)OrderStatusEnum.已结算 ||
                    order.status == (int)OrderStatusEnum.司机端完成 ||
                    order.status == (int)OrderStatusEnum.订单完成)
                {
                    // 取消隐私绑定关系
                    UnBind(aliyunDyplsapiAXB, GetModelByOrderNo(order.orderNo));
                    // The binding is released before the real number is returned; UnBind does
                    // nothing when the order has no active row.
                    isOpen = false;
                    return FinalResult(type, order);
                }

                // 更新设置表中的清理失败的隐私绑定关系
                UpdateModelStatus();

                // 判断是否城市开启隐藏 && 订单可以进行隐私绑定
                var setting = new CarPushAreaSettingService().GetModelByAreaIdAndCarTypeId(order.carType, order.areaName);
                // Stale rows were just cleared, before the phone lookup below, so expired bindings
                // are neither unbound again nor reused. A missing setting, or isPrivacyOrderTel
                // false, turns masking off for this area and car type.
                if (setting == null || setting?.isPrivacyOrderTel == false)
                {
                    isOpen = false;
                    return FinalResult(type, order);
                }

                // 获取相关司机订单列表
                List<OrderPrivacySetting> list = GetListByDriverPhone(order.businessTel, order.shipperTel);

                //  订单进行轮循，取消订单存在绑定关系
                if (list != null && !list.Any())
                {
                    // Reached only when no active row shares either phone; the order's own active
                    // row, if any, is added so the checks below see it.
                    OrderPrivacySetting current = GetModelByOrderNo(order.orderNo);
                    if (current != null)
                    {
                        list.Add(current);
                    }
                }

                if (list != null && list.Any())
                {
                    // 需要解绑的号码 
                    OrderPrivacySetting unbind = list.Find(s => !s.orderNo.Equals(order.orderNo) && (!s.shipperTel.Equals(order.shipperTel) || !s.driverTel.Equals(order.businessTel)) && s.status.Equals(0));
                    if (unbind != null)
                    {
                        UnBind(aliyunDyplsapiAXB, unbind);
                    }

                    // 根据订单号 寻找最先保存绑定那条记录
                    OrderPrivacySetting orderPrivacySetting = list.Find(s => s.orderNo.Equals(order.orderNo) && s.shipperTel.Equals(order.shipperTel) && s.driverTel.Equals(order.businessTel) == true && s.status.Equals(0));

                    // 是否是一键发布订单类型 && 订单信息有效 && 订单取消状态为0  && 保存绑定过隐私
                    if (order.OrderTypes == (int)OrderTypeEnum.LocalCommon && order.status < (int)OrderStatusEnum.已结算 && order.cancelStatus == (int)CancelStatusEnum.DEFAULT && orderPrivacySetting != null)
                    {
                        // The three order types differ only in the status ceiling: LocalCommon
                        // below 已结算, CityTwoCommon below 司机端完成, Convey below 订单完成. Each also needs
                        // cancelStatus DEFAULT and an active row with this order number and both
                        // phones.
                        return UpdateBind(aliyunDyplsapiAXB, orderPrivacySetting, type, order, out isOpen);
                    }

                    // 是否送城配订单类型 && 订单信息有效 && 订单取消状态为0  && 保存绑定过隐私
                    if (order.OrderTypes == (int)OrderTypeEnum.CityTwoCommon && order.status < (int)OrderStatusEnum.司机端完成 && order.cancelStatus == (int)CancelStatusEnum.DEFAULT && orderPrivacySetting != null)
                    {
                        return UpdateBind(aliyunDyplsapiAXB, orderPrivacySetting, type, order, out isOpen);
                    }

                    // 是否走Convey是类型 && 订单信息有效 && 订单取消状态为0 && 保存绑定过隐私
                    if (order.OrderTypes == (int)OrderTypeEnum.Convey && order.status < (int)OrderStatusEnum.订单完成 && order.cancelStatus == (int)CancelStatusEnum.DEFAULT && orderPrivacySetting != null)
                    {
                        return UpdateBind(aliyunDyplsapiAXB, orderPrivacySetting, type, order, out isOpen);
                    }
                }

                // 绑定新的隐私号码
                tempCount = 0;
                // Reached when no binding was extended above; setting is not null here, since a
                // null setting returned earlier.
                return Bind(aliyunDyplsapiAXB, type, order, setting.orderPrivacyTelNums, orderPrivacyPoolKey, out isOpen);
            }
            catch(Exception ex)
            {
                // Any exception from the remote client or the database is logged and answered with
                // the real phone number and isOpen false.
                WxPayAPI.Log.Debug("OrderPrivacySettingService", "BindOrderTelError: " + ex.Message + "\r\n" + ex.StackTrace);
                isOpen = false;
                return FinalResult(type, order);
            }
        }

        /// <summary>
        /// 号码隐私 阿里隐私服务 想X号码绑定
        /// </summary>
        /// <param name="aliyunDyplsapiAXB"></param>
        /// <param name="type"></param>
        /// <param name="order"></param>
        /// <param name="telNums"></param>
        /// <param name="poolKey"></param>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        private string Bind(AliyunDyplsapiAXB aliyunDyplsapiAXB, UserTypeEnum type, Order order, string telNums, string poolKey, out bool isOpen)
        {
            // 配置的X隐藏手机号码
            var xmobile = FilterPhoneX(telNums);

            // 超时时间
            var timeout = FormatDateTime(DateTime.Now.AddMinutes(Convert.ToDouble("10")));

            // 绑定X和A，B关系
            BindAxbResponse bindResponse = aliyunDyplsapiAXB.BindAxb(poolKey, order.shipperTel, order.businessTel, xmobile, order.areaName, order.orderNo, timeout);

            // On OK the binding, with a timeout of now plus ten minutes as yyyy-MM-dd HH:mm:ss, is
            // saved in two rows: the remote ids in OrderPrivacyAlidyContext and the local
            // OrderPrivacySetting linked to it by the inserted id.
            if (bindResponse.Code != null && bindResponse.Code == "OK")
            {
                // When SecretBindDTO is absent both ids are stored as null.
                var SubsId = bindResponse.SecretBindDTO == null ? null : bindResponse.SecretBindDTO.SubsId;
                var SecretNo = bindResponse.SecretBindDTO == null ? null : bindResponse.SecretBindDTO.SecretNo;

                // 记录绑定的返回信息 保存AlidyContext对象
                var insertid = new OrderPrivacyAlidyContextService().Insert(new OrderPrivacyAlidyContext() { requestId = bindResponse.RequestId, resultCode = bindResponse.Code, secretNo = SecretNo, subsId = SubsId });

                // 保存隐私关系
                Add(new OrderPrivacySetting() { orderNo = order.orderNo, shipperTel = order.shipperTel, driverTel = order.businessTel, bindTel = xmobile, timeout = DateTime.Parse(timeout), privacyAlidyContext_id = Guid.Parse(insertid.ToString()), status = (int)OrderPrivacySettingStatus.初始状态, insertTime = DateTime.Now });

                // 确保数据通讯成功
                if (aliyunDyplsapiAXB.QuerySubscriptionDetail(orderPrivacyPoolKey, xmobile, SubsId))
                {
                    // isOpen is true only after QuerySubscriptionDetail confirms the new
                    // subscription; otherwise control falls through to the real number below.
                    isOpen = true;
                    return xmobile;
                }
              
            }
            else if (bindResponse.Code != null && bindResponse.Code == "isv.BIND_CONFLICT")
            {
                // 尝试重新绑定
                if (++tempCount < canTryCount)
                {
                    // tempCount becomes 1 and 2 on the first two conflicts, which retry; the third
                    // makes it 3, not below canTryCount, so BindAxb runs at most three times per
                    // PrivacyOrderTel call.
                    return Bind(aliyunDyplsapiAXB, type, order, telNums, poolKey, out isOpen);
                }

            }

            // Reached on any code other than OK or BIND_CONFLICT, or when the check after an OK
            // bind fails. A BIND_CONFLICT retries through recursion up to canTryCount attempts,
            // drawing a new random X each time.
            isOpen = false;
            return FinalResult(type, order);
        }

        private string FinalResult(UserTypeEnum type,Order order) {
            // A shipper caller gets shipperTel; every other user type gets businessTel, the number
            // Bind stores as driverTel.
            return type == UserTypeEnum.Shipper ? order.shipperTel : order.businessTel;
        }

        /// <summary>
        /// 过滤手机号码
        /// </summary>
        /// <param name="telNums"></param>
        /// <returns></returns>
        private string FilterPhoneX(string telNums)
        {
            // Picks one entry at random from a comma-separated list, else the whole string; e.g.
            // "a,b,c" calls Random.Next(0, 3), giving index 0 to 2. A candidate failing phoneReg
            // (1, then 3 to 9, then nine digits) and an empty input both give the fixed fallback
            // number.
            if (!string.IsNullOrEmpty(telNums))
            {
                if (telNums.Contains(','))
                {
                    // 随机抽取 :
                    var arr = telNums.Split(',');
                    int index = new Random().Next(0, arr.Count());
                    var xmobile = arr[index];
                    return RegexHelper.IsMatch(xmobile, phoneReg) ? xmobile : "13900000000";
                }
                else
                {
                    return RegexHelper.IsMatch(telNums, phoneReg) ? telNums : "13900000000";
                }
            }
            else { return "13900000000"; }
       }

        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="dateTime"></param>
        private string FormatDateTime(DateTime dateTime)
        {
            // 24-hour format, the same string sent to the AXB client and parsed back into the
            // local row.
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 解除绑定
        /// </summary>
        /// <param name="aliyunDyplsapiAXB"></param>
        /// <param name="privacySetting"></param>
        private void UnBind(AliyunDyplsapiAXB aliyunDyplsapiAXB, OrderPrivacySetting privacySetting)
        {
            if (privacySetting == null) return;
            var aliyunDyplsapic = new OrderPrivacyAlidyContextService().GetModelById(privacySetting.privacyAlidyContext_id);
            // The local row becomes 失效 only when the remote subscription is found and the unbind
            // call succeeds; otherwise it stays active until UpdateModelStatus clears it.
            if (aliyunDyplsapiAXB.QuerySubscriptionDetail(orderPrivacyPoolKey, privacySetting.bindTel, aliyunDyplsapic.subsId))
            {
                // 解除绑定
                if (aliyunDyplsapiAXB.UnBind(orderPrivacyPoolKey, aliyunDyplsapic.subsId, aliyunDyplsapic.secretNo))
                {
                    privacySetting.updateTime = DateTime.Now;
                    privacySetting.status = (int)OrderPrivacySettingStatus.失效;
                    privacySetting.remorks = "解除绑定";
                    DbHelper.CurrentDb.Save(privacySetting);
                }
            }
        }

        /// <summary>
        /// 更新隐私绑定
        /// </summary>
        /// <param name="aliyunDyplsapiAXB"></param>
        /// <param name="privacySetting"></param>
        private string UpdateBind(AliyunDyplsapiAXB aliyunDyplsapiAXB, OrderPrivacySetting privacySetting, UserTypeEnum type, Order order, out bool isOpen)
        {
            var aliyunDyplsapic = new OrderPrivacyAlidyContextService().GetModelById(privacySetting.privacyAlidyContext_id);

            // Extends only a subscription that still exists remotely: the new timeout is now plus
            // ten minutes, not the old timeout plus ten, and updateTime is reset, which keeps
            // UpdateModelStatus off the row for at least a minute.
            if (aliyunDyplsapiAXB.QuerySubscriptionDetail(orderPrivacyPoolKey, privacySetting.bindTel, aliyunDyplsapic.subsId))
            {
                // 延长时间
                var timeout = FormatDateTime(DateTime.Now.AddMinutes(Convert.ToDouble("10")));

                if (aliyunDyplsapiAXB.UpdateSubscription(orderPrivacyPoolKey, privacySetting.bindTel, aliyunDyplsapic.subsId, timeout))
                {
                    privacySetting.updateTime = DateTime.Now;
                    privacySetting.timeout = Convert.ToDateTime(timeout);
                    privacySetting.remorks = "增加绑定周期";
                    DbHelper.CurrentDb.Save(privacySetting);
                    isOpen = true;
                    return privacySetting.bindTel;
                }
            }

            // When the subscription is gone or the update fails, the real phone comes back instead
            // of the masked number.
            isOpen = false;
            return FinalResult(type, order);
        }

        /// <summary>
        /// 司机取消订单解除绑定关系
        /// </summary>
        /// <param name="orderNo"></param>
        public void UnBind(string orderNo)
        {
            // Builds its own client and releases the order's active binding, if there is one.
            UnBind(new AliyunDyplsapiAXB(), GetModelByOrderNo(orderNo));
        }
    }
}

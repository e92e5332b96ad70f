/*
 * Manages virtual privacy numbers placed between an order's shipper and business numbers. It
 * decides whether an order may use one, reuses or extends a stored binding, asks YiKeDyplsapiAXB
 * for a new one, and releases bindings when an order ends. PrivacyOrderTel is the entry point; it
 * passes control to UnBind, UpdateBind or Bind, and where no virtual number results it usually
 * calls FinalResult for a real number chosen by user type. Each successful provider binding is
 * stored as an OrderDyplsapiSetting row, found later by order number, number pair or bind id. The
 * out flag isOpen tells whether the returned number is virtual.
 */
using Garletix.Common;
using static Garletix.Common.DTEnums;
using Garletix.Common.YiKeTongDyplsapi.AXB;
using Garletix.Common.YiKeTongDyplsapi.AXB.Response;
using Garletix.Content.Model;
using Garletix.Repository;
using WxPayAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 下单，接单隐私录音设置
    /// </summary>
    public class OrderDyplsapiSettingService : ServiceBase<OrderDyplsapiSetting>
    {
        /// <summary>
        /// Binding lifetime in seconds (10800, three hours). It is passed to BindAxb and to the
        /// provider's UpdateBind and is used for the stored outTime of order bindings.
        /// </summary>
        public const int DefaultTimeSpan = 10800;
        #region 新增修改
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        public void Add(OrderDyplsapiSetting model)
        {
            Insert(model);
        }
        #endregion

        #region Select
        /// <summary>
        /// 根据参数获取隐私号
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        private OrderDyplsapiSetting GetModelByOrderNo(string orderNo)
        {
            // Newest binding for the order by insertTime. UpdateBind uses this row to decide
            // whether to extend.
            return FirstOrDefault($"SELECT * FROM OrderDyplsapiSetting WHERE orderNo =@0 ORDER BY insertTime DESC ", orderNo);
        }

        /// <summary>
        /// 是否已经存在绑定关系
        /// </summary>
        /// <param name="recordId"></param>
        /// <returns></returns>
        private bool GetModelByRecord_Id(string recordId)
        {
            // Used only as an existence check right after an insert, to confirm that the row keyed
            // by the returned bind id was stored.
            var userModel = FirstOrDefault($" SELECT * FROM OrderDyplsapiSetting WHERE recorder_id =@0 ", recordId);
            return userModel != null;
        }

        /// <summary>
        /// 通过司机手机号码查询隐私电话
        /// </summary>
        /// <param name="driverTel"></param>
        /// <returns></returns>
        private List<OrderDyplsapiSetting> GetListByDriverPhone(string driverTel,string shipperTel)
        {
            // Matches the pair of numbers regardless of order number, so bindings from other
            // orders between the same two numbers are included.
            return Query<OrderDyplsapiSetting>($"SELECT * FROM OrderDyplsapiSetting WHERE driverTel =@0 AND shipperTel=@1 ORDER BY insertTime DESC ", driverTel,shipperTel).ToList();
        }
        /// <summary>
        /// 处理绑定问题
        /// </summary>
        /// <param name="type"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public string PrivacyOrderTel(UserTypeEnum type,Garletix.Content.Model.Order order, out bool isOpen, string stopTel = "")
        {
            try
            {
                // With no order or no business id there is no second party, so an empty string is
                // returned rather than a real number.
                if (order is null||!order.businessId.HasValue)
                {
                    isOpen = false;
                    return string.Empty;
                }
                // Cancelled or finished orders release every provider binding for the order and
                // get the real number from FinalResult.
                if (((order.cancelStatus == 1 //订单是取消状态
                    || order.cancelStatus == 2)//司机代驾完成审核对客户有赔付，关闭隐私电话
                    || order.cancelStatus == 3)//完成游戏任务，退款
                    || order.status == 11000//司机取消订单
                    || order.status == 20700//客户主动取消订单
                    || order.status == 30700//快点订单完成 关闭隐私电话
                    )
                {
                    UnBind(order.orderNo);
                    isOpen = false;
                    return FinalResult(type, order, stopTel);
                }

                #region 车类
                // For order types below 3, the car area setting must exist and allow privacy
                // numbers; a missing setting counts as disabled. Types above 3 skip both area
                // checks.
                if (order.OrderTypes < 3)
                {
                    var carpushareasetting = new CarPushAreaSettingService().GetModelByAreaIdAndCarTypeId(order.carType, order.areaName);
                    if (carpushareasetting != null)
                    {
                        if (carpushareasetting.isMovePrivacyOrderTel == false)
                        {
                            isOpen = false;
                            return FinalResult(type, order, stopTel);
                        }
                    }
                    else
                    {
                        isOpen = false;
                        return FinalResult(type, order, stopTel);
                    }
                }
                #endregion

                #region 阿姨类
                if (order.OrderTypes == 3)//阿姨
                {
                    // The same gate for type 3, looked up through the worker area setting using
                    // carType and areaName.
                    var aiyi = new WorkerPushAreaSettingService().GetModelByAreaIdAndWorkerCodeId(order.carType, order.areaName);


                    if (aiyi != null)
                    {
                        if (aiyi.isMovePrivacyOrderTel == false)
                        {
                            isOpen = false;
                            return FinalResult(type, order, stopTel);
                        }
                    }
                    else
                    {
                        isOpen = false;
                        return FinalResult(type, order, stopTel);
                    }
                }
                #endregion
                var list = GetListByDriverPhone(order.businessTel, order.shipperTel);


                // Only an empty list, not a null one, falls back to the newest binding by order
                // number.
                if (list != null && !list.Any())
                {
                    var privacySetting = GetModelByOrderNo(order.orderNo);
                    if (privacySetting != null)
                    {
                        list.Add(privacySetting);
                    }
                }

                if (list != null && list.Any())
                {
                    // A binding is reused only if it belongs to this order and both numbers still
                    // match the order. If a number on the order has changed, nothing matches and a
                    // new binding is requested.
                    var orderDyplsapiSetting = list.Find(s => s.orderNo.Equals(order.orderNo) && s.shipperTel.Equals(order.shipperTel) && s.driverTel.Equals(order.businessTel));
                    // Each order type has its own status ceiling below which the binding is
                    // extended: 11000 for type 1, 20700 for type 2 and 30700 for type 3. At or
                    // above the ceiling, or for any other type, the code falls through to Bind.
                    if (order.OrderTypes == 1)
                    {
                        if (order.status < 11000 //司机已经出发
                        && order.cancelStatus == 0//订单不是取消状态
                        && orderDyplsapiSetting != null)
                        {
                            return UpdateBind(orderDyplsapiSetting, type, order, out isOpen);
                        }
                    }
                    else if (order.OrderTypes == 2)
                    {
                        if (order.status < 20700 //司机已经接单
                       && order.cancelStatus == 0//订单不是取消状态
                       && orderDyplsapiSetting != null)
                        {
                            return UpdateBind(orderDyplsapiSetting, type, order, out isOpen);
                        }
                    }
                    else if (order.OrderTypes == 3)
                    {//保姆阿姨只能绑定一次隐私数据
                        if (order.status < 30700 //希望服务师傅接单
                       && order.cancelStatus == 0//订单不是取消状态
                       && orderDyplsapiSetting != null)
                        {
                            return UpdateBind(orderDyplsapiSetting, type, order, out isOpen);
                        }
                    }
                }

                // Paths that find no reusable binding for the order request a new binding under a
                // fresh id.
                return Bind(Guid.NewGuid().ToString(), type, order, out isOpen, stopTel);
            }
            catch (Exception ex)
            {
                // Any failure, whether from the provider or the database, is logged and answered
                // with the real number and isOpen false.
                WxPayAPI.Log.Debug("OrderDyplsapiSettingService", "BindOrderTelError: " + ex.Message + "\r\n" + ex.StackTrace);
                isOpen = false;
                return FinalResult(type, order, stopTel);
            }


        }
        /// <summary>
        /// 绑定隐私电话
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private string Bind(string id, UserTypeEnum type, Garletix.Content.Model.Order order, out bool isOpen, string stopTel = "")
        {
            // When stopTel is given, it replaces the shipper number for both the provider call and
            // the stored row.
            string shipperTel = order.shipperTel;
            if (!string.IsNullOrEmpty(stopTel))
            {
                shipperTel = stopTel;
            }
            var result = FilterPhoneX(id, order, stopTel);
            var phoneB = result?.data?.tel_x;
            // Code 0 is treated as success; any other code falls through to the real number.
            if (result.code == 0)
            {
                // Formatting and parsing back drops sub-second precision, so outTime is now plus
                // 10800 seconds in whole seconds.
                var nowDate = FormatDateTime(DateTime.Now.AddSeconds(DefaultTimeSpan));
                Add(new OrderDyplsapiSetting
                {
                    orderNo = order.orderNo,
                    shipperTel = shipperTel,
                    driverTel = order.businessTel,
                    bindTel = result.data.tel_x,
                    recorder_id = result.data.bind_id,
                    outTime = DateTime.Parse(nowDate),
                    insertTime = DateTime.Now
                });
                // The row is re-read by bind id. If it is not found, the virtual number is not
                // returned even though the provider created it.
                if (GetModelByRecord_Id(result.data.bind_id))
                {
                    isOpen = true;
                    return phoneB;
                }
            }
            isOpen = false;
            return FinalResult(type, order, stopTel);
        }

        /// <summary>
        /// Binds two given numbers without an order. It uses the area of the first city case and
        /// passes 60 as the lifetime to BindAxb. It records outTime five minutes ahead under a
        /// newly generated order number, and on failure returns drivertel.
        /// </summary>
        public string BindBanjia(string id, out bool isOpen, string shippertel = "", string drivertel = "")
        {
            var result = FilterPhoneXBanjia(id, shippertel, drivertel);
            var phoneB = result?.data?.tel_x;
            if (result.code == 0)
            {
                var nowDate = FormatDateTime(DateTime.Now.AddSeconds(300));
                Add(new OrderDyplsapiSetting
                {
                    orderNo = Garletix.Common.Utils.GetOrderNumber(),
                    shipperTel = shippertel,
                    driverTel = drivertel,
                    bindTel = result.data.tel_x,
                    recorder_id = result.data.bind_id,
                    outTime = DateTime.Parse(nowDate),
                    insertTime = DateTime.Now
                });
                if (GetModelByRecord_Id(result.data.bind_id))
                {
                    isOpen = true;
                    return phoneB;
                }
            }
            isOpen = false;
            return drivertel;
        }
        /// <summary>
        /// 最终返回
        /// </summary>
        /// <param name="type"></param>
        /// <param name="order"></param>
        /// <param name="stopTel"></param>
        /// <returns></returns>
        private string FinalResult(UserTypeEnum type, Garletix.Content.Model.Order order, string stopTel = "")
        {
            string shipperTel = order.shipperTel;//下单后收取隐私录音，接单后如果修改正式的手机号，则还使用旧的手机号
            if (!string.IsNullOrEmpty(stopTel))
            {
                shipperTel = stopTel;
            }
            // Platform users and enterprises get the shipper number, or stopTel when given. Every
            // other user type gets the business number.
            return (UserTypeEnum.PlatformUser == type || UserTypeEnum.Enterprise == type) ? shipperTel : order.businessTel;
        }
        /// <summary>
        /// 过滤手机号
        /// </summary>
        /// <param name="id"></param>
        /// <param name="order"></param>
        private BindAxbResponse FilterPhoneX(string id, Garletix.Content.Model.Order order, string stopTel = "")
        {
            string shipperTel = order.shipperTel;//下单后收取隐私录音，接单后如果修改正式的手机号，则还使用旧的手机号
            if (!string.IsNullOrEmpty(stopTel))
            {
                shipperTel = stopTel;
            }
            var result = YiKeDyplsapiAXB.BindAxb(id, order.businessTel, shipperTel, GetAreaCodeByAreaName(order.areaName), DefaultTimeSpan);
            // The log shows order.shipperTel even when stopTel was the number actually bound.
            WxPayAPI.Log.Debug("OrderDyplsapiSettingService绑定code ", "订单号：" + order.orderNo + " 客户手机：" + order.shipperTel + "师傅手机：" + order.businessTel + "结果：" + result.code.ToString()+ result?.message, "Dypl");

            return result;
        }

        private BindAxbResponse FilterPhoneXBanjia(string id, string shipperTel = "", string businessTel = "")
        {
            var result = YiKeDyplsapiAXB.BindAxb(id, businessTel, shipperTel, GetAreaCodeByAreaName("北京市"), 60);

            WxPayAPI.Log.Debug("FilterPhoneXBanjia ", "客户手机：" + shipperTel + "师傅手机：" + businessTel + "结果：" + result.code.ToString() + result?.message, "Dypl");

            return result;
        }
        /// <summary>
        /// 格式化日期格式
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private string FormatDateTime(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// 增加用户的绑定周期
        /// </summary>
        /// <param name="privacySetting"></param>
        /// <param name="type"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        private string UpdateBind(OrderDyplsapiSetting privacySetting, UserTypeEnum type, Garletix.Content.Model.Order order, out bool isOpen)
        {
            var model = GetModelByOrderNo(order.orderNo);
            if (model != null)
            {
                // Extends only when the newest binding's outTime is more than 30 minutes in the
                // past. An outTime 45 minutes ago qualifies; one 10 minutes ago, or still ahead,
                // does not. Either way the stored virtual number is returned with isOpen true.
                if (model.outTime < DateTime.Now.AddMinutes(-30))
                {
                    string extendedTime = FormatDateTime(DateTime.Now.AddMinutes(60));
                    privacySetting.updateTime = DateTime.Now;
                    privacySetting.remorks = "增加绑定周期";
                    // The new local outTime is one hour ahead, while the provider is asked for
                    // DefaultTimeSpan seconds.
                    privacySetting.outTime = DateTime.Parse(extendedTime);
                    // Saves privacySetting, the matched row passed in. The provider call below
                    // uses the recorder_id of model, the newest row for the order, which can be a
                    // different row.
                    DbHelper.CurrentDb.Save(privacySetting);
                    //扩张绑定时间1小时，
                    WxPayAPI.Log.Debug("OrderDyplsapiSettingService延长绑定code ", "订单号：" + order.orderNo + " 客户手机：" + order.shipperTel + "师傅手机：" + order.businessTel + "虚拟号：" + privacySetting.bindTel, "Dypl");
                    YiKeDyplsapiAXB.UpdateBind(model.recorder_id, DefaultTimeSpan);
                }

                isOpen = true;
                return privacySetting.bindTel;
            }
            else
            {
                isOpen = false;
                // No stored row exists for the order, so the fallback is called without stopTel
                // and returns the order's own shipper number.
                return FinalResult(type, order);
            }

        }
        /// <summary>
        /// 解绑
        /// 备注：司机取消订单，客户取消订单，客户给差评都要解绑隐私电话
        /// </summary>
        /// <param name="orderNo"></param>
        public void UnBind(string orderNo)
        {
            // Releases each binding at the provider but leaves the local rows unchanged.
            var privacySettingList = GetOrderDyplsapiList(orderNo);
            foreach (var privacySetting in privacySettingList)
            {
                YiKeDyplsapiAXB.UnBind(privacySetting?.recorder_id);
            }
        }
        /// <summary>
        /// 通过城市名匹配城市区号；0表示无座机
        /// </summary>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public string GetAreaCodeByAreaName(string areaName)
        {
            // Unlisted names, including null, fall back to the same value as the first case.
            switch (areaName)
            {
                case "北京市":
                    return "010,0";
                case "上海市":
                    return "021,0";
                case "广州市":
                    return "020,0";
                case "深圳市":
                    return "0755,0";
                default:
                    return "010,0";
            }
        }
        /// <summary>
        /// 通过订单编号获取隐私绑定集合
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<OrderDyplsapiSetting> GetOrderDyplsapiListByOrderNo(string orderNo)
        {
            // TOP 1 makes this a list of at most one row, the newest binding.
            var sql = $" SELECT TOP 1 * FROM OrderDyplsapiSetting WHERE  orderNo=@0 ORDER BY insertTime DESC";
            var orderDyplsapiList = Query<OrderDyplsapiSetting>(sql, orderNo).ToList();
            return orderDyplsapiList;
        }
        /// <summary>
        /// 通过订单编号获取隐私绑定集合
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<OrderDyplsapiSetting> GetOrderDyplsapiList(string orderNo)
        {
            var sql = $" SELECT * FROM OrderDyplsapiSetting WHERE  orderNo=@0 ";
            var orderDyplsapiList = Query<OrderDyplsapiSetting>(sql, orderNo).ToList();
            return orderDyplsapiList;
        }

        /// <summary>
        /// 通过订单编号获取隐私绑定集合
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<OrderDyplsapiSetting> GetOrderTopDyplsapiList(string orderNo)
        {
            // Returns at most the newest ten bindings, whereas GetOrderDyplsapiList returns all of
            // them.
            var sql = $" SELECT top 10 * FROM OrderDyplsapiSetting WHERE  orderNo=@0   order by insertTime desc";
            var orderDyplsapiList = Query<OrderDyplsapiSetting>(sql, orderNo).ToList();
            return orderDyplsapiList;
        }
        #endregion
    }
}

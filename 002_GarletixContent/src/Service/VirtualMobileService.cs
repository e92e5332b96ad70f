/*
 * Sets up masked-number call bindings between the two parties of an order, records the call events
 * the number provider pushes back, and serves order violation reports. Bind validates the order,
 * reuses a live row from VirtualMobileBindLog or asks VirtualMobile for a new number, and records
 * it; the unbind methods mark rows ineffective and release the number at the provider. CallStart,
 * CallEnd and CallTape each fill one VirtualMobileCallLog row keyed by CallId, and GetCallLog
 * reads those rows back through the BindIds of an order. The violation methods read and update
 * Order_Violation_Log. All shared state lives in the database behind DbHelper.CurrentDb; the class
 * itself keeps only a constant, a keyword array and a helper instance.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq;
using System.Web.Script.Serialization;
using Garletix.Common;
using Garletix.Common.Cyvaria;
using Garletix.Content.Model;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.ResponseModel;
using System.Linq;
using Garletix.Common.Aliyun.OSS;

namespace Garletix.Content.Service
{
    public class VirtualMobileService
    {
        /// <param name="timeStr">一定是YYYYMMDDHHmmss的格式</param>
        DateTime ParseTime(string timeStr)
        {
            DateTime r;
            DateTime.TryParseExact(timeStr, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out r);
            return r;
        }
        public VirtualMobileService()
        {
            // The constructor only creates the helper held in _MedioIdentifyService; no other
            // member in this class reads it.
            _MedioIdentifyService = new MedioIdentify();
        }

        MedioIdentify _MedioIdentifyService;
        /// <summary>
        /// Lifetime of a new binding in seconds: 18000 s is 5 hours. The same value is sent to the
        /// provider and used to compute ExpireTime, so the local record and the provider stay in
        /// step.
        /// </summary>
        const int DefaultExpireTimeSeconds = 18000;


        /// <summary>
        /// 关键词
        /// </summary>
        string[] _Keywords = new string[] { "服务费", "抽成", "微信", "线下", "手机号", "加我", "号码", "加你", "转账", "涉嫌", "涉案", "诈骗", "金融" };

        /// <summary>
        /// 检查订单是否可以建立/使用绑定关系 返回最后一次绑定关系，空=没有绑定，可能用绑定关系，需要去绑定下一个号
        /// </summary>
        /// <param name="order">订单</param>
        string CheckAndReturnLast(Order order, DateTime now)
        {
            if (order == null)
            {
                throw new BybExecptionExt("数据错误！");
            }
            if (order.businessId.HasValue == false)
            {
                throw new BybExecptionExt("未接单，无法通话！");
            }
            // An order counts as ended when cancelStatus is 1, 2 or 3, or when its status is
            // cancelled, rejected or completed. Its number is released first so the pair can no
            // longer reach each other through it.
            if (order.cancelStatus == 1 || order.cancelStatus == 2 || order.cancelStatus == 3 || order.status == (int)TransporterStatus.已取消 || order.status == (int)TransporterStatus.已拒绝 || order.status == (int)TransporterStatus.已完成)
            {
                UnBindByOrder(order.orderNo);
                throw new BybExecptionExt("订单已结束，无法通话！");
            }
            // Only the newest effective row is checked, and Bind clears older ones when it
            // inserts, so at most one row per order should be live.
            var bindLog = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where OrderNo=@OrderNo and IsEffective=1 order by Id desc", new { OrderNo = order.orderNo });
            if (bindLog != null && bindLog.ExpireTime > now)
            {
                // The phone check covers the case where a party changed its phone after binding: a
                // row still holding the old number is skipped, and a new binding is made.
                if ((bindLog.Caller == order.shipperTel && bindLog.Called == order.businessTel) || (bindLog.Caller == order.businessTel && bindLog.Called == order.shipperTel))
                {
                    return bindLog.BindPhone;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the number the caller should dial. This is the reused masked number, a newly
        /// bound one, or, when two provider attempts fail, the other party's real phone, which is
        /// not recorded.
        /// </summary>
        public string Bind(DTEnums.UserTypeEnum userType, Order order)
        {
            DateTime now = DateTime.Now;
            //在绑定前检查是否存在有效绑定不久的关系
            string bindPhone = CheckAndReturnLast(order, now);
            if (!string.IsNullOrWhiteSpace(bindPhone))
            {
                return bindPhone;
            }
            VirtualMobileBindLog logEntity = new VirtualMobileBindLog();
            // CreateDate keeps only the day part, for day-level queries, while CreateTime keeps
            // the full moment.
            logEntity.CreateDate = now.Date;
            logEntity.CreateTime = now;
            logEntity.StatusMessage = "绑定成功";
            logEntity.OrderNo = order.orderNo;


            //要拨打的号码
            if (userType == DTEnums.UserTypeEnum.工人)
            {
                logEntity.Caller = order.businessTel;
                logEntity.Called = order.shipperTel;
                logEntity.CallerType = "工人";
            }
            else if (userType == DTEnums.UserTypeEnum.司机)
            {
                logEntity.Caller = order.businessTel;
                logEntity.Called = order.shipperTel;
                logEntity.CallerType = "司机";
            }
            else if (userType == DTEnums.UserTypeEnum.用户)
            {
                logEntity.Caller = order.shipperTel;
                logEntity.Called = order.businessTel;
                logEntity.CallerType = "用户";
            }

            // Finds the city whose name is a prefix of the order's area name, using LIKE City +
            // '%'. With no match, FirstOrDefault<int> yields 0, and area code 10 is used as the
            // default.
            var areaCode = DbHelper.CurrentDb.FirstOrDefault<int>("select AreaCode from CityAreaCode where @City like CONCAT(City,'%')", new { City = order.areaName });
            if (areaCode == 0)
            {
                areaCode = 10;
            }
            //绑定新号码
            var bindResult = new VirtualMobile().Bind(logEntity.Caller, logEntity.Called, areaCode, DefaultExpireTimeSeconds, logEntity.OrderNo);
            // A failed first attempt is retried once with the default area code 10, in case the
            // order's own area has no free numbers.
            if (bindResult.isSuccess==false)
            {
                areaCode = 10;
                bindResult = new VirtualMobile().Bind(logEntity.Caller, logEntity.Called, areaCode, DefaultExpireTimeSeconds, logEntity.OrderNo);
                if (bindResult.isSuccess == false)
                {
                    WxPayAPI.Log.Info("VirtualMobileService", "两次尝试，无号码，返回对方真实号码，不计入数据库", "");
                    // Returns the callee's real phone so the call can still be made; no bind row
                    // is written, so the next call will try to bind again.
                    return logEntity.Called;
                }
            }
            logEntity.BindId = bindResult.bindId;
            logEntity.ExpireTime = now.AddSeconds(DefaultExpireTimeSeconds);
            logEntity.BindPhone = bindResult.phone;
            logEntity.IsEffective = true;
            // Clearing old rows and inserting the new one happen in one transaction, which keeps a
            // single effective row per order. If that fails, the error is logged and rolled back,
            // but the provider number from bindResult is still returned.
            DbHelper.CurrentDb.BeginTransaction();
            try
            {
                DbHelper.CurrentDb.Execute("update VirtualMobileBindLog set IsEffective=0 where orderNo=@orderNo", new { orderNo = logEntity.OrderNo });
                DbHelper.CurrentDb.Insert("VirtualMobileBindLog", "Id", logEntity);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                WxPayAPI.Log.Error("虚拟号绑定失败", ex.Message + "\r\n" + ex.StackTrace);
                DbHelper.CurrentDb.AbortTransaction();
            }
            return logEntity.BindPhone;
        }

        /// <summary>
        /// 根据订单号解绑AXB三者关系
        /// </summary>
        /// <param name="orderNo">订单号</param>
        public void UnBindByOrder(string orderNo)
        {
            // Takes the newest binding for the order whether or not it is still effective, so an
            // order that was already released is released again without harm.
            string bindId = DbHelper.CurrentDb.ExecuteScalar<string>("select top 1 bindId from VirtualMobileBindLog where OrderNo=@OrderNo order by Id desc", new { OrderNo = orderNo });

            if (string.IsNullOrWhiteSpace(bindId))
            {
                return;//组合这单业务没有绑定过，忽略此次解绑
            }
            try
            {
                // Errors from the provider release are swallowed here. This lets
                // CheckAndReturnLast go on to throw its own order-ended message.
                this.UnBindByBind(bindId);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 根解绑AXB三者关系
        /// </summary>
        /// <param name="bindId">绑定id</param>
        public void UnBindByBind(string bindId)
        {
            try
            {
                // Marks every log row with this BindId as ineffective. A database error is only
                // logged, so the provider release below still runs.
                DbHelper.CurrentDb.Execute("update VirtualMobileBindLog set IsEffective=0 where BindId=@BindId", new { BindId = bindId });
            }
            catch (Exception ex)
            {
                WxPayAPI.Log.Error("虚拟号异常", "解绑失败" + ex.Message + "\r\n" + ex.StackTrace);
            }
            // Provider errors from UnBind are not caught in this method and reach the caller.
            new VirtualMobile().UnBind(bindId);
        }
        #region 呼叫状态推送完成 保存通话信息至数据库
        /// <summary>
        /// 通话开始
        /// </summary>
        /// <param name="requestEntity">呼叫开始状态推送请求</param>
        public void CallStart(CallStartRequest requestEntity)
        {
            // The binding is found by bindId or, failing that, by userData, which carries the
            // order number passed to the provider in Bind. One of the two must resolve to a row,
            // because bindEntity.OrderNo is read next.
            VirtualMobileBindLog bindEntity = null;
            if (!string.IsNullOrWhiteSpace(requestEntity.bindId))
            {
                bindEntity = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where BindId=@BindId", new { BindId = requestEntity.bindId });
            }
            else if (!string.IsNullOrWhiteSpace(requestEntity.userData))
            {
                bindEntity = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where OrderNo=@OrderNo", new { OrderNo = requestEntity.userData });
            }

            var order = DbHelper.CurrentDb.FirstOrDefault<Order>("select top 1 shipperTel,businessTel,orderTypes from [Order] where orderNo=@orderNo", new { orderNo = bindEntity.OrderNo });


            VirtualMobileCallLog logEntity = new VirtualMobileCallLog()
            {
                CreateDate = DateTime.Today,
                CreateTime = DateTime.Now,
                BindId = requestEntity.bindId,
                BindPhone = requestEntity.telX,
                Caller = requestEntity.callNo.StartsWith("86") ? requestEntity.callNo.Substring(2, requestEntity.callNo.Length - 2) : requestEntity.callNo,//通常为绑定ID对应的主叫用户真实手机号
                Called = requestEntity.peerNo.StartsWith("86") ? requestEntity.peerNo.Substring(2, requestEntity.peerNo.Length - 2) : requestEntity.peerNo,//通常为绑定ID对应的被叫用户真实手机号
                CallId = requestEntity.callId,
                CallIng = true,
                CallTime = ParseTime(requestEntity.callTime),
                StatusMessage = "通话开始",
                CallerType = (requestEntity.callNo == ("86" + order.shipperTel)) ? "用户" : (order.OrderTypes == (int)OrderCategoryEnum.小件运输 ? "工人" : "司机"),

                StartTime = null,
                FinishTime = null,
                RecordUrl = string.Empty,
                Duration = 0
            };

            // The row starts as in progress with no start, finish, recording or duration. CallEnd
            // and CallTape fill these later, matching on CallId.
            DbHelper.CurrentDb.Insert("VirtualMobileCallLog", "Id", logEntity);
        }

        /// <summary>
        /// 新增通话结束方法（防止前面没虚拟小号呼叫状态推送事件状态推送方法，漏了话单记录）
        /// </summary>
        /// <param name="requestEntity">呼叫结束状态推送请求</param>
        public void CallEnd(CallEndRequest requestEntity)
        {
            // FirstOrDefault<int> returns 0 when CallStart never stored this CallId. In that case
            // a complete row is built here, so a call is still logged when the start push was
            // missed.
            int id = DbHelper.CurrentDb.FirstOrDefault<int>("select top 1 Id from VirtualMobileCallLog where CallId=@CallId", new { CallId = requestEntity.callId });
            if (id == 0)
            {
                VirtualMobileBindLog bindEntity = null;
                if (!string.IsNullOrWhiteSpace(requestEntity.bindId))
                {
                    bindEntity = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where BindId=@BindId", new { BindId = requestEntity.bindId });
                }
                else if (!string.IsNullOrWhiteSpace(requestEntity.userData))
                {
                    bindEntity = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where OrderNo=@OrderNo", new { OrderNo = requestEntity.userData });
                }
                // Looks up the bind row and order the same way as in CallStart, so the same rule
                // applies: bindId or userData must resolve to a bind row.
                var order = DbHelper.CurrentDb.FirstOrDefault<Order>("select top 1 shipperTel,businessTel,orderTypes from [Order] where orderNo=@orderNo", new { orderNo = bindEntity.OrderNo });
                VirtualMobileCallLog logEntity = new VirtualMobileCallLog()
                {
                    CreateDate = DateTime.Today,
                    CreateTime = DateTime.Now,
                    BindId = requestEntity.bindId,
                    BindPhone = requestEntity.x,
                    Caller = requestEntity.callNo.StartsWith("86") ? requestEntity.callNo.Substring(2, requestEntity.callNo.Length - 2) : requestEntity.callNo,//通常为绑定ID对应的主叫用户真实手机号
                    Called = requestEntity.peerNo.StartsWith("86") ? requestEntity.peerNo.Substring(2, requestEntity.peerNo.Length - 2) : requestEntity.peerNo,//通常为绑定ID对应的被叫用户真实手机号
                    CallId = requestEntity.callId,
                    CallIng = false,
                    CallTime = ParseTime(requestEntity.callTime),
                    StatusMessage = "通话结束",
                    CallerType = (requestEntity.callNo == ("86" + order.shipperTel)) ? "用户" : (order.OrderTypes == (int)OrderCategoryEnum.小件运输 ? "工人" : "司机"),

                    StartTime = ParseTime(requestEntity.startTime),
                    FinishTime = ParseTime(requestEntity.finishTime),
                  RecordUrl = string.Empty,
                    Duration = requestEntity.callDuration,
                    FinishState = requestEntity.finishState
                };

                DbHelper.CurrentDb.Insert("VirtualMobileCallLog", "Id", logEntity);
            }
            else
            {
                // The update sets only the start time, finish time, duration, finish state and ending status.
                // FinishState from the end push is written on both the insert path and this update.
                DbHelper.CurrentDb.Execute("update VirtualMobileCallLog set StartTime=@StartTime,FinishTime=@FinishTime,Duration=@Duration,FinishState=@FinishState,StatusMessage='通话结束',CallIng=0 where CallId=@CallId", new { StartTime = ParseTime(requestEntity.startTime), FinishTime = ParseTime(requestEntity.finishTime), Duration = requestEntity.callDuration, FinishState = requestEntity.finishState, CallId = requestEntity.callId });
            }
        }

        /// <summary>
        /// 录音获取控制
        /// </summary>
        /// <param name="requestEntity">录音推送请求</param>
        public void CallTape(CallTapeRequest requestEntity)
        {
            // The provider's recording URL is saved first, so the row keeps a link even if the
            // copy to OSS below fails.
            DbHelper.CurrentDb.Execute("update VirtualMobileCallLog set RecordUrl=@RecordUrl where CallId=@CallId", new { RecordUrl = requestEntity.recordUrl, CallId = requestEntity.callId });
            //迁移录音文件至阿里云OSS，文件需要带后缀才可以播放
            try
            {
                Uri recordUri;
                // Only absolute http or https URLs are downloaded; anything else is logged and the
                // copy is skipped.
                if (!Uri.TryCreate(requestEntity.recordUrl, UriKind.Absolute, out recordUri) || (recordUri.Scheme != Uri.UriSchemeHttp && recordUri.Scheme != Uri.UriSchemeHttps))
                {
                    WxPayAPI.Log.Debug("下载录音失败", "录音地址无效", "");
                    return;
                }
                string fileName = requestEntity.callId + ".mp3";
                // The object name must be non-empty and contain no directory part: GetFileName
                // returns it unchanged only when it holds no path separators, so the key stays
                // inside upload/orderVoice/.
                if (string.IsNullOrWhiteSpace(requestEntity.callId) || fileName != System.IO.Path.GetFileName(fileName))
                {
                    WxPayAPI.Log.Debug("下载录音失败", "通话ID无效", "");
                    return;
                }
                using (System.Net.WebClient wc = new System.Net.WebClient())
                {
                    // The whole recording is loaded into memory and handed to OSS as a stream,
                    // under the name callId + ".mp3".
                    using (var stream = new System.IO.MemoryStream(wc.DownloadData(recordUri)))
                    {
                        var helper = new AliyunOSSHelper(ConfigService.IsDev);
                        // Path.Combine may use a backslash on Windows, and OSS object keys need
                        // '/', so every backslash is replaced.
                        string remoteFilePath = System.IO.Path.Combine("upload/orderVoice/", fileName).Replace('\\', '/');
                        if (helper.PutObject(stream, remoteFilePath))
                        {
                            string ossUrl = "https://voice-bucket.example/" + remoteFilePath;
                            // DownloadUrl is a separate column, so RecordUrl keeps the provider
                            // link while DownloadUrl points to the stored copy.
                            DbHelper.CurrentDb.Execute("update VirtualMobileCallLog set DownloadUrl=@DownloadUrl where CallId=@CallId", new { DownloadUrl = ossUrl, CallId = requestEntity.callId });
                        }
                        else
                        {
                            WxPayAPI.Log.Debug("下载录音失败", "上传阿里云失败", "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every download or upload failure is only logged at Debug level and never reaches
                // the push caller.
                WxPayAPI.Log.Debug("下载录音失败", ex.Message + "\r\n" + ex.StackTrace, "");
            }
        }
        #endregion

        #region 通话记录
        /// <summary>
        /// 获取订单通话记录
        /// </summary>
        /// <param name="orderNo">订单号</param>
        public List<VirtualMobileCallLog> GetCallLog(string orderNo)
        {
            // Takes every binding the order ever had, including ineffective ones, so calls made
            // through older numbers are listed too.
            var bindIds = DbHelper.CurrentDb.Fetch<string>("select BindId from VirtualMobileBindLog where OrderNo=@OrderNo", new { OrderNo = orderNo });
            if (bindIds.Count == 0)
            {
                // Returning early also avoids running the next query with an empty IN list.
                return new List<VirtualMobileCallLog>();
            }
            var list= DbHelper.CurrentDb.Fetch<VirtualMobileCallLog>("select * from VirtualMobileCallLog where BindId in (@BindIds) order by Id asc", new { BindIds = bindIds });

            // Maps the provider's finishState codes to display text. The codes are not continuous:
            // 15 to 26 have no entry.
            var stateMessageDic = new Dictionary<string, string>();
            stateMessageDic.Add("0", "无绑定关系");
            stateMessageDic.Add("1", "主叫挂机");
            stateMessageDic.Add("2", "被叫挂机");
            stateMessageDic.Add("3", "主叫放弃");
            stateMessageDic.Add("4", "被叫无应答");
            stateMessageDic.Add("5", "被叫忙");
            stateMessageDic.Add("6", "被叫不可及");
            stateMessageDic.Add("7", "路由失败");
            stateMessageDic.Add("8", "中间号状态异常");
            stateMessageDic.Add("9", "订单超过有效期");
            stateMessageDic.Add("10", "平台系统异常");
            stateMessageDic.Add("11", "关机");
            stateMessageDic.Add("12", "停机");
            stateMessageDic.Add("13", "拒接");
            stateMessageDic.Add("14", "空号");
            stateMessageDic.Add("27", "平台拦截");
            stateMessageDic.Add("28", "禁呼时间段内呼叫");
            stateMessageDic.Add("29", "超过呼叫次数限制");

            list.ForEach((item) =>
            {
                // Replaces the stored code with its text only in the returned objects. For
                // example, "4" becomes "被叫无应答" (callee did not answer), while null, an unknown
                // code or a missing code becomes an empty string.
                item.FinishState = stateMessageDic.ContainsKey(item.FinishState ?? string.Empty) ? stateMessageDic[item.FinishState] : string.Empty;
            });


            return list;

        }
        #endregion
        #region 举报检查相关
        /// <summary>
        /// 检查用户最近的举报，以便APP内通知用户
        /// </summary>
        public string GetUserLastViolation(int userType, string userId)
        {
            var userIdColumnName = "";
            if (userType == 1)
            {
                userIdColumnName = "CId=@UId";
            }
            else if (userType == 2)
            {
                userIdColumnName = "OId=@UId";
            }

            var _Order_Violation_Log = DbHelper.CurrentDb.FirstOrDefault<Order_Violation_Log>("select top 1 * from Order_Violation_Log where " + userIdColumnName + " order by Id desc", new { UId = userId });
            if (_Order_Violation_Log == null)
            {
                return string.Empty;
            }
            if (userType == 1)
            {
                return _Order_Violation_Log.CRead ? string.Empty : _Order_Violation_Log.VId;
            }
            else if (userType == 2)
            {
            
                return _Order_Violation_Log.ORead ? string.Empty : _Order_Violation_Log.VId;
            }

            return string.Empty;
        }
        /// <summary>
        /// 标记用户举报见已读
        /// </summary>
        public void ReadLastViolation(int userType, string vid, string userId)
        {
            Order_Violation_Log log = null;
            // A vid longer than 32 characters is not used as a VId. The user's newest report for
            // the given side is used instead.
            if (vid.Length > 32)
            {
                if (userType == 1)
                {
                    log = DbHelper.CurrentDb.FirstOrDefault<Order_Violation_Log>("select top 1 * from Order_Violation_Log where CId=@CId order by Id desc", new { CId = userId });
                }
                else if (userType == 2)
                {
                    log = DbHelper.CurrentDb.FirstOrDefault<Order_Violation_Log>("select top 1 * from Order_Violation_Log where OId=@OId order by Id desc", new { OId = userId });
                }
            }
            else
            {
                log = DbHelper.CurrentDb.FirstOrDefault<Order_Violation_Log>("select top 1 * from Order_Violation_Log where VId=@VId", new { VId = vid });
            }
            if (log == null)
            {
                return;
            }
            // The flag is set only if userId is one of the report's two parties (compared
            // case-insensitively). The flag changed is chosen by userType: CRead for 1, ORead for
            // 2.
            if (log.OId.Equals(userId, StringComparison.OrdinalIgnoreCase) || log.CId.Equals(userId, StringComparison.OrdinalIgnoreCase))
            {
                if (userType == 1)
                {
                    DbHelper.CurrentDb.Execute("update Order_Violation_Log set CRead=1 where VId=@VId", new { VId = log.VId });
                }
                else if (userType == 2)
                {
                    DbHelper.CurrentDb.Execute("update Order_Violation_Log set ORead=1 where VId=@VId", new { VId = log.VId });
                }
            }
        }
        /// <summary>
        /// 获取举报记录列表
        /// </summary>
        public List<Console_Order_Violation_Log> ViolationList(int page, int limit, string searchKwd, string handleStatus,string orderCancelStatus, out int dataCount)
        {
           
            var filterList = new List<string>();
            filterList.Add("1=1");
            // The keyword is read by its length: 11 characters is treated as a phone and turned
            // into party ids, 19 characters as an order number, and any other length adds no
            // filter.
            if (!string.IsNullOrWhiteSpace(searchKwd))
            {
                if (searchKwd.Length == 11)
                {
                    string cId = DbHelper.CurrentDb.ExecuteScalar<Guid>("select top 1 id from UserShipper where tel=@Tel", new { Tel = searchKwd }).ToString();
                    string oId = DbHelper.CurrentDb.ExecuteScalar<Guid>("select top 1 id from UserWorker where tel=@Tel", new { Tel = searchKwd }).ToString();
                    // If no worker has the phone, the driver table (UserBusiness) is tried for the
                    // OId side.
                    if (string.IsNullOrWhiteSpace(oId) || oId == Guid.Empty.ToString())
                    {
                        oId = DbHelper.CurrentDb.ExecuteScalar<Guid>("select top 1 id from UserBusiness where tel=@Tel", new { Tel = searchKwd }).ToString();
                    }
                    filterList.Add("(CId= '" + cId + "' or OId = '" + oId + "')");
                }
                else if (searchKwd.Length == 19)
                {
                    filterList.Add("OrderNo=@OrderNo");
                }
            }
            // Both status filters go through bool.Parse, so only "true" or "false", in any case,
            // are accepted; any other non-blank text throws FormatException.
            if (!string.IsNullOrWhiteSpace(handleStatus))
            {
                if (bool.Parse(handleStatus))
                {
                    filterList.Add("IsHandle=1");
                }
                else
                {
                    filterList.Add("IsHandle=0");
                }
            }
            if (!string.IsNullOrWhiteSpace(orderCancelStatus))
            {
                if (bool.Parse(orderCancelStatus))
                {
                    filterList.Add("OrderNo in (select orderNo from [Order] where cancelStatus>0 and createTime > '2024-04-01')");
                }
                else
                {
                    filterList.Add("OrderNo in (select orderNo from [Order] where cancelStatus=0 and createTime > '2024-04-01')");

                }
            }
            // Pages start at 1: page 3 with limit 20 skips 40 rows and takes 20, newest first. The
            // same filter string is reused for the count below.
            var list = DbHelper.CurrentDb.Fetch<Order_Violation_Log>("select * from [Order_Violation_Log] where " + string.Join(" and ", filterList) + " order by Id desc Offset @Start Rows Fetch First @Limit Rows Only", new { Start = (page - 1) * limit, Limit = limit, OrderNo = searchKwd });
            if (list.Count > 0)
            {
                // The total is counted only when the page has rows; an empty page, including one
                // past the end, returns null with dataCount 0.
                dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [Order_Violation_Log] where " + string.Join(" and ", filterList), new { Start = (page - 1) * limit, Limit = limit, OrderNo = searchKwd });
                var cIds = list.Where(t => !string.IsNullOrWhiteSpace(t.CId)).Select(t => t.CId).ToArray();
                var oIds = list.Where(t => !string.IsNullOrWhiteSpace(t.OId)).Select(t => t.OId).ToArray();

                // When there are no ids, "1=0" makes the query return nothing without building an
                // empty IN list.
                var userList = DbHelper.CurrentDb.Fetch<UserShipper>("select id,name from UserShipper where " + (cIds.Any() ? "id in (@Ids)" : "1=0"), new { Ids = cIds });
                var workerList = DbHelper.CurrentDb.Fetch<UserWorker>("select id,name from UserWorker where " + (oIds.Any() ? "id in (@Ids)" : "1=0"), new { Ids = oIds });
                var driverList = DbHelper.CurrentDb.Fetch<UserBusiness>("select id,name from UserBusiness where " + (oIds.Any() ? "id in (@Ids)" : "1=0"), new { Ids = oIds });
                var orderList= DbHelper.CurrentDb.Fetch<Order>("select orderNo,cancelStatus from [Order] where orderNo in (@OrderNos)", new { OrderNos = list.Select(t => t.OrderNo).ToArray() });
                var outList = new List<Console_Order_Violation_Log>();
                list.ForEach((item) =>
                {
                    Console_Order_Violation_Log entity = new Console_Order_Violation_Log()
                    {
                        CId = item.CId,
                        CRead = item.CRead,
                        CreateTime = item.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        HandleResult = item.HandleResult,
                        HandleTime = item.HandleTime,
                        IsHandle = item.IsHandle,
                        OId = item.OId,
                        Operator = item.Operator,
                        OrderNo = item.OrderNo,
                        ORead = item.ORead,
                        VId = item.VId,
                        ViolationMessage = item.ViolationMessage,
                        MediaHtml = item.MediaHtml
                    };
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(item.CId))
                        {
                            entity.CName = userList.Where(t => t.id.ToString().Equals(item.CId, StringComparison.OrdinalIgnoreCase)).Select(t => t.name).FirstOrDefault();
                        }
                        if (!string.IsNullOrWhiteSpace(item.OId))
                        {
                            // The OId may belong to a worker or a driver, so the worker name is
                            // tried first and the driver name second.
                            entity.OName = workerList.Where(t => t.id.ToString().Equals(item.OId, StringComparison.OrdinalIgnoreCase)).Select(t => t.name).FirstOrDefault();
                            if (string.IsNullOrWhiteSpace(entity.OName))
                            {
                                entity.OName = driverList.Where(t => t.id.ToString().Equals(item.OId, StringComparison.OrdinalIgnoreCase)).Select(t => t.name).FirstOrDefault();
                            }
                        }
                        // An order that is missing from orderList gives cancelStatus 0, so
                        // IsOrderCancel is false.
                        entity.IsOrderCancel =orderList.Where( t=>t.orderNo==entity.OrderNo).Select(t=>t.cancelStatus).FirstOrDefault()>0;
                    }
                    catch (Exception)
                    {
                    }
                    // Errors while filling in names are swallowed, so the row is still listed,
                    // just without the missing names.
                    outList.Add(entity);
                });
                return outList;
            }
            else
            {
                dataCount = 0;
                return null;
            }
        }
        /// <summary>
        /// 改变状态
        /// </summary>
        public bool ChangeViolation(string vid, string handleResult)
        {
            // Only a signed-in manager may handle a report; without one, nothing is changed and
            // false is returned.
            var manager = ManagerUtils.GetCurrentUser();
            if (manager == null)
            {
                return false;
            }
            // Records the manager's real name and the current time. Returns true when at least one
            // row with this VId was updated.
            return DbHelper.CurrentDb.Execute("update Order_Violation_Log set IsHandle=1,HandleResult=@HandleResult,HandleTime=@HandleTime,Operator=@Operator where VId=@VId", new { HandleResult = handleResult, HandleTime = DateTime.Now, Operator = manager.real_name, VId = vid }) > 0;
        }
        #endregion
    }
}

/*
 * Manages masked-number bindings between the two phone parties of an order, records the call
 * events reported for those bindings, and serves admin views of call logs and violation records.
 * Both binding paths check their input, release the order's earlier bindings through
 * UnBindByOrder, ask VirtualMobileAli for a new secret number and insert a VirtualMobileBindLog
 * row. CallStart, CallEnd and CallTape then create or enrich VirtualMobileCallLog rows. These rows
 * are keyed by CallId and linked to their binding through BindId. Search and GetCallLog read those
 * logs back, while ReadLastViolation, ViolationList and ChangeViolation work on
 * Order_Violation_Log rows. Two static locks serialize the two binding paths across all instances
 * in the process, and the order-based Bind also keeps a ten-second Redis cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Garletix.Common;
using Garletix.Common.Aliyun.OSS;
using static Garletix.Common.DTEnums;
using Garletix.Common.Extensions;
using Garletix.Common.Cyvaria;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Content.Model.Ext;
using Garletix.Content.ResponseModel;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class VirtualMobileALiService
    {
        private const int ExpireHour = 5;
        /// <summary>
        /// 3600 * 5 = 18000 seconds, five hours. Both binding paths send this as the remote expiry
        /// and also store it as ExpireTime.
        /// </summary>
        private const int DefaultExpireTimeSeconds = 3600 * ExpireHour;
        private Garletix.Common.Cyvaria.MedioIdentify _MedioIdentifyService;
        /// <summary>
        /// Returns DateTime.MinValue when the string is null or unparsable, because TryParse leaves
        /// its out value at default on failure. Callers get that value instead of an exception.
        /// </summary>
        private DateTime ParseTime(string timeStr)
        {
            DateTime time=DateTime.MinValue;
            DateTime.TryParse(timeStr, out time);
            return time;
        }

        private string[] _Keywords = new string[] { "服务费", "抽成", "微信", "线下", "手机号", "加我", "号码", "加你", "转账", "涉嫌", "涉案", "诈骗", "金融" };

        /// <summary>
        /// Accepts a single identifier, optionally in brackets, optionally qualified by one dotted
        /// part: "Caller", "[Caller]" and "t.[Caller]" match. Anything with spaces, quotes,
        /// operators or parentheses fails. Search formats column names straight into SQL text
        /// instead of passing them as parameters, so they are checked against this pattern.
        /// </summary>
        private static readonly Regex ColumnNameRegex = new Regex(@"^\[?[A-Za-z_][A-Za-z0-9_]*\]?(\.\[?[A-Za-z_][A-Za-z0-9_]*\]?)?$", RegexOptions.Compiled);
        /// <summary>
        /// The whole string must be "order by" followed by one or more comma-separated column
        /// references of the same identifier shape, each optionally followed by asc or desc,
        /// matched case-insensitively. "order by CreateTime desc, Id" matches. "order by len(Id)"
        /// does not, and neither does any text after the last column.
        /// </summary>
        private static readonly Regex OrderByRegex = new Regex(@"^\s*order\s+by\s+\[?[A-Za-z_][A-Za-z0-9_]*\]?(\.\[?[A-Za-z_][A-Za-z0-9_]*\]?)?(\s+(asc|desc))?(\s*,\s*\[?[A-Za-z_][A-Za-z0-9_]*\]?(\.\[?[A-Za-z_][A-Za-z0-9_]*\]?)?(\s+(asc|desc))?)*\s*$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Returns the name unchanged when it fits ColumnNameRegex. Otherwise, including null, it
        /// throws ArgumentException with parameter name "query", which is the dictionary the name
        /// comes from.
        /// </summary>
        private static string CheckColumnName(string name)
        {
            if (name == null || !ColumnNameRegex.IsMatch(name))
            {
                throw new ArgumentException("Invalid column name.", "query");
            }
            return name;
        }

        public VirtualMobileALiService()
        {
            _MedioIdentifyService =new Garletix.Common.Cyvaria.MedioIdentify();
        }

        /// <summary>
        /// locker guards the order-based Bind and lockerRecuit guards BindRecuit. Because the locks
        /// are static, each path runs one call at a time across all instances, while the two paths
        /// do not block each other.
        /// </summary>
        static object locker = new object();
        static object lockerRecuit = new object();

        /// <summary>
        /// Throws BybExecptionExt when the order cannot be used for a call: null, no businessId, a
        /// requested scene number that is empty, or an ended order. On success it returns an empty
        /// string.
        /// </summary>
        private string CheckAndReturnLast(Garletix.Content.Model.Order order, DateTime now, bool IsCallSceneMobile = false)
        {
            if (order == null)
            {
                throw new BybExecptionExt("数据错误！");
            }
            if (!order.businessId.HasValue)
            {
                throw new BybExecptionExt("未接单，无法通话！");
            }
            if (IsCallSceneMobile)
            {
                if (string.IsNullOrWhiteSpace(order.SceneMobile))
                {
                    throw new BybExecptionExt("订单没有现场人员号码！");
                }
            }
            // The order counts as ended when cancelStatus > 0 or status is 11000, 20700 or 30700.
            // For example, cancelStatus 0 with status 30700 is ended, and so is cancelStatus 1
            // with any status.
            if (!(order.cancelStatus <= 0 && order.status != 11000 && order.status != 20700) || order.status == 30700)
            {
                // All bindings of an ended order are released before the exception is thrown, so
                // the error path still frees its secret numbers.
                UnBindByOrder(order.orderNo);
                throw new BybExecptionExt("订单已结束，无法通话！");
            }
            return string.Empty;
        }

        /// <summary>
        /// 招工获取号码
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="called"></param>
        /// <param name="outNo"></param>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public string BindRecuit(string caller, string called, string outNo, string areaName, string recuitOrderNo)
        {
            // Holding the lock across lookup, unbind, remote bind and insert keeps two concurrent
            // recruit requests from each releasing the other's binding and creating their own.
            lock (lockerRecuit)
            {
                DateTime now = DateTime.Now;
                string phoneReturn = "";
                if (string.IsNullOrEmpty(called))
                {
                    throw new BybExecptionExt("被叫手机号为空，无法通话！");
                }

                // Both the Caller and the Called parameter receive `called`, so the query finds
                // the newest unexpired row for the recruit order that has the called number on
                // either side.
                VirtualMobileBindLog top1 = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where OrderNo=@OrderNo and ExpireTime > getdate() and (Caller=@Caller or Called=@Called) order by Id desc", new { OrderNo = recuitOrderNo, Caller = called, Called = called });
                if (top1 != null && top1.ExpireTime > now)
                {
                    // The row is reused only if both numbers appear in it, in either direction.
                    // With Caller=A and Called=B stored, a request with caller=B and called=A gets
                    // the same secret number back.
                    if ((top1.Caller == caller || top1.Called == caller) && (top1.Caller == called || top1.Called == called))
                    {
                        phoneReturn = top1.BindPhone;
                    }
                }
                if (!string.IsNullOrWhiteSpace(phoneReturn))
                {
                    return phoneReturn;
                }

                // With no reusable row, every earlier binding of the recruit order is released
                // before a new secret number is requested.
                UnBindByOrder(recuitOrderNo);
                VirtualMobileBindLog entity = new VirtualMobileBindLog
                {
                    CreateDate = now.Date,
                    CreateTime = now,
                    StatusMessage = "绑定成功",
                    OrderNo = recuitOrderNo,
                    Caller = caller,
                    Called = called,
                    CallerType = "招工用户"
                };
                // The city suffix character is stripped from areaName before it is passed. A null
                // areaName throws here.
                var result = VirtualMobileAli.Bind(entity.Caller, entity.Called, DateTime.Now.AddSeconds(DefaultExpireTimeSeconds), entity.OrderNo, areaName.Replace("市", ""));
                // When the remote bind fails, the other party's real number is returned and no row
                // is written.
                if (!result.IsSuccess)
                {
                    WxPayAPI.Log.Info("VirtualMobileALiService", "两次尝试，无号码，返回对方真实号码，不计入数据库", "");
                    return entity.Called;
                }
                entity.BindId = result.Result.SubsId;
                entity.ExpireTime = now.AddSeconds(DefaultExpireTimeSeconds);
                entity.BindPhone = result.Result.SecretNo;
                entity.IsEffective = true;
                // If the insert fails, the exception is logged and the transaction aborted. The
                // new secret number is still returned.
                DbHelper.CurrentDb.BeginTransaction();
                try
                {
                    DbHelper.CurrentDb.Insert("VirtualMobileBindLog", "Id", entity);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
                catch (Exception ex)
                {
                    WxPayAPI.Log.Error("虚拟号绑定失败", ex.Message + "\r\n" + ex.StackTrace);
                    DbHelper.CurrentDb.AbortTransaction();
                }
                return entity.BindPhone;
            }
        }


        public string Bind(UserTypeEnum userType, Garletix.Content.Model.Order order, bool IsCallSceneMobile = false)
        {
            // The cache key holds the order number, the numeric user type and the scene flag,
            // which formats as True or False. For example "bindmobile:O1:2:False". A hit returns
            // the number without taking the lock or touching the database or the remote service.
            string lastBindPhone = RedisHelper.Get<string>(string.Format("bindmobile:{0}:{1}:{2}", order.orderNo, (int)userType, IsCallSceneMobile));
            if (!string.IsNullOrWhiteSpace(lastBindPhone))
            {
                return lastBindPhone;
            }
            lock (locker)
            {
                DateTime now = DateTime.Now;
                // Throws for an order that cannot be called. After it returns, execution goes on
                // to create a fresh binding.
                string phoneReturn = CheckAndReturnLast(order, now, IsCallSceneMobile);
                if (!string.IsNullOrWhiteSpace(phoneReturn))
                {
                    return phoneReturn;
                }

                // Every call that misses the cache releases the order's earlier bindings, so each
                // such call ends with a new secret number.
                UnBindByOrder(order.orderNo);
                VirtualMobileBindLog entity = new VirtualMobileBindLog
                {
                    CreateDate = now.Date,
                    CreateTime = now,
                    StatusMessage = "绑定成功",
                    OrderNo = order.orderNo
                };
                // Worker and Driver dial from businessTel to shipperTel, or to SceneMobile when
                // the scene flag is set. User dials the other way. Any other user type leaves
                // Caller and Called null.
                if (userType == UserTypeEnum.Worker)
                {
                    entity.Caller = order.businessTel;
                    entity.Called = IsCallSceneMobile ? order.SceneMobile : order.shipperTel;
                    entity.CallerType = "工人";
                }
                else if (userType == UserTypeEnum.Driver)
                {
                    entity.Caller = order.businessTel;
                    entity.Called = IsCallSceneMobile ? order.SceneMobile : order.shipperTel;
                    entity.CallerType = "司机";
                }
                else if (userType == UserTypeEnum.User)
                {
                    entity.Caller = IsCallSceneMobile ? order.SceneMobile : order.shipperTel;
                    entity.Called = order.businessTel;
                    entity.CallerType = "用户";
                }
                var result = VirtualMobileAli.Bind(entity.Caller, entity.Called, DateTime.Now.AddSeconds(DefaultExpireTimeSeconds), entity.OrderNo, order.areaName.Replace("市", ""));
                if (!result.IsSuccess)
                {
                    WxPayAPI.Log.Info("VirtualMobileALiService", "两次尝试，无号码，返回对方真实号码，不计入数据库", "");
                    return entity.Called;
                }
                entity.BindId = result.Result.SubsId;
                entity.ExpireTime = now.AddSeconds(DefaultExpireTimeSeconds);
                entity.BindPhone = result.Result.SecretNo;
                entity.IsEffective = true;
                DbHelper.CurrentDb.BeginTransaction();
                try
                {
                    DbHelper.CurrentDb.Insert("VirtualMobileBindLog", "Id", entity);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
                catch (Exception ex)
                {
                    WxPayAPI.Log.Error("虚拟号绑定失败", ex.Message + "\r\n" + ex.StackTrace);
                    DbHelper.CurrentDb.AbortTransaction();
                }
                // Only the success path reaches this line, so a failed remote bind is never
                // cached. The ten-second entry also covers the case where the insert above was
                // aborted.
                RedisHelper.Set(string.Format("bindmobile:{0}:{1}:{2}", order.orderNo, (int)userType, IsCallSceneMobile), entity.BindPhone, TimeSpan.FromSeconds(10));
                return entity.BindPhone;
            }
        }

        public string Bind(string caller, string called, string outNo, string areaName)
        {
            // A 10-minute binding that is neither logged nor cached. When binding fails, the other
            // party's real number is returned.
            var result = VirtualMobileAli.Bind(caller, called, DateTime.Now.AddMinutes(10), outNo, areaName.Replace("市", ""));
            return result.IsSuccess ? result.Result.SecretNo : called;
        }

        /// <summary>
        /// Fetches every binding row of the order, newest first, including expired ones, and
        /// selects only BindId. Each row is passed to UnBindByBind. An exception on one row is
        /// swallowed, so the remaining bindings are still released.
        /// </summary>
        public void UnBindByOrder(string orderNo)
        {
            List<VirtualMobileBindLog> list = DbHelper.CurrentDb.Fetch<VirtualMobileBindLog>("select bindId from VirtualMobileBindLog where OrderNo=@OrderNo order by Id desc", new { OrderNo = orderNo });
            list.ForEach(item =>
            {
                try
                {
                    UnBindByBind(item.BindId);
                }
                catch (Exception ex)
                {

                }
            });
        }

        /// <summary>
        /// Reads the stored row to get the BindPhone that the remote UnBind needs alongside the
        /// binding id. When no row has this BindId, entity is null and the final line throws
        /// NullReferenceException; UnBindByOrder absorbs that.
        /// </summary>
        public void UnBindByBind(string bindId)
        {
            VirtualMobileBindLog entity = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where BindId=@BindId", new { BindId = bindId });
            try
            {
            }
            catch (Exception ex)
            {
                WxPayAPI.Log.Error("虚拟号异常", "解绑失败" + ex.Message + "\r\n" + ex.StackTrace);
            }

            VirtualMobileAli.UnBind(bindId, entity.BindPhone);//解绑
        }
        /// <summary>
        /// Handles the call-start callback. It keeps one VirtualMobileCallLog row per call_id,
        /// inserting a new row or updating the existing one.
        /// </summary>
        public void CallStart(CallStartALiRequest requestEntity)
        {
            VirtualMobileBindLog virtualMobileBindLog = null;
            // The binding is looked up only when sub_id is present. Otherwise virtualMobileBindLog
            // stays null.
            if (!string.IsNullOrWhiteSpace(requestEntity.sub_id))
            {
                virtualMobileBindLog = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where BindId=@BindId", new { BindId = requestEntity.sub_id });
            }

            Garletix.Content.Model.Order orderEntity = DbHelper.CurrentDb.FirstOrDefault<Garletix.Content.Model.Order>("select top 1 shipperTel,businessTel,orderTypes from [Order] where orderNo=@orderNo", new { orderNo = virtualMobileBindLog?.OrderNo });

            // Looking up by call_id first lets a repeated start event update the row instead of
            // adding a duplicate. It also picks up a placeholder row that CallTape may have
            // inserted earlier.
            VirtualMobileCallLog virtualMobileCallLog = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileCallLog>("select * from VirtualMobileCallLog where CallId=@CallId", new { CallId = requestEntity.call_id });
            if (virtualMobileCallLog == null)
            {
                // A new row starts with CallIng true, StatusMessage set to the start text, and the
                // result fields (type, times, recording, duration) empty or zero until CallEnd
                // fills them.
                virtualMobileCallLog = new VirtualMobileCallLog
                {
                    CreateDate = DateTime.Today,
                    CreateTime = DateTime.Now,
                    BindId = requestEntity.sub_id,
                    BindPhone = requestEntity.secret_no,
                    Caller = requestEntity.phone_no,
                    Called = requestEntity.peer_no,
                    CallId = requestEntity.call_id,
                    CallIng = true,
                    CallTime = ParseTime(requestEntity.call_time),
                    StatusMessage = "通话开始"
                };
                virtualMobileCallLog.CallerType = string.Empty;
                virtualMobileCallLog.StartTime = null;
                virtualMobileCallLog.FinishTime = null;
                virtualMobileCallLog.RecordUrl = string.Empty;
                virtualMobileCallLog.Duration = 0;
                DbHelper.CurrentDb.Insert("VirtualMobileCallLog", "Id", virtualMobileCallLog);
            }
            else
            {
                virtualMobileCallLog.CallerType = string.Empty;
                virtualMobileCallLog.StartTime = null;
                virtualMobileCallLog.FinishTime = null;
                virtualMobileCallLog.RecordUrl = string.Empty;
                virtualMobileCallLog.Duration = 0;
                virtualMobileCallLog.BindId = requestEntity.sub_id;
                virtualMobileCallLog.BindPhone = requestEntity.secret_no;
                virtualMobileCallLog.Caller = requestEntity.phone_no;
                virtualMobileCallLog.Called = requestEntity.peer_no;
                virtualMobileCallLog.CallId = requestEntity.call_id;
                virtualMobileCallLog.CallTime = ParseTime(requestEntity.call_time);
                // For an existing row, only the columns named in this UPDATE are written, matched
                // by the row's Id. Every other column keeps its stored value.
                DbHelper.CurrentDb.Execute("update VirtualMobileCallLog set BindId=@BindId,BindPhone=@BindPhone,Caller=@Caller,Called=@Called,CallId=@CallId,CallTime=@CallTime  where Id=@Id", virtualMobileCallLog);
            }
        }
        /// <summary>
        /// Handles the call-end callback. It works out who dialed, builds a result text, writes the
        /// outcome onto the row with this CallId, and may send a notification for a binding's first
        /// missed call. When no row has the CallId, the update changes nothing; this method never
        /// inserts one.
        /// </summary>
        public void CallEnd(CallEndALiRequest requestEntity)
        {

            VirtualMobileBindLog virtualMobileBindLog = null;
            if (!string.IsNullOrWhiteSpace(requestEntity.sub_id))
            {
                virtualMobileBindLog = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileBindLog>("select top 1 * from VirtualMobileBindLog where BindId=@BindId", new { BindId = requestEntity.sub_id });
            }

            // Only the phone and type columns are read. Without a binding, the orderNo parameter
            // is null, nothing matches, and callType stays empty.
            Garletix.Content.Model.Order orderEntity = DbHelper.CurrentDb.FirstOrDefault<Garletix.Content.Model.Order>("select top 1 shipperTel,businessTel,orderTypes from [Order] where orderNo=@orderNo", new { orderNo = virtualMobileBindLog?.OrderNo });

            string callType = "";

            //拨打类型，包括0（主叫打被叫）和1（被叫打主叫），其他情况属于异常上报
            if (orderEntity != null && requestEntity.call_type == 0)
            {
                // For call_type 0 the dialing party is phone_no, for 1 it is peer_no. A match with
                // shipperTel means the user, otherwise OrderTypes 3 means a worker and anything
                // else a driver. Any other call_type, or a call without a known binding or order,
                // leaves the type empty.
                callType = requestEntity.phone_no == orderEntity.shipperTel ? "用户" : orderEntity.OrderTypes == 3 ? "工人" : "司机";
            }
            else if (orderEntity != null && requestEntity.call_type == 1)
            {
                callType = requestEntity.peer_no == orderEntity.shipperTel ? "用户" : orderEntity.OrderTypes == 3 ? "工人" : "司机";
            }

            // The result text is the cause label, then "-" and the release label. Cause 0 with
            // release_dir 1 gives "正常通话-主叫挂断". A cause outside 0–4 or a direction outside 0–2 adds
            // nothing, so two unknown codes leave the text empty.
            string msg = "";
            //未接通原因，0：正常通话（即双方实际存在通话行为）；1：黑名单号码拦截；2：无绑定关系（号码失效）；3：被叫不在线、没有分机和语音信箱；4：双拨失败，主被叫占线，拒接等
            if (requestEntity.unconnected_cause == 0)
            {
                msg += "正常通话";
            }
            else if (requestEntity.unconnected_cause == 1)
            {
                msg += "黑名单拦截";
            }
            else if (requestEntity.unconnected_cause == 2)
            {
                msg += "无绑定关系";
            }
            else if (requestEntity.unconnected_cause == 3)
            {
                msg += "呼叫限制";
            }
            else if (requestEntity.unconnected_cause == 4)
            {
                msg += "其他";
            }

            if (requestEntity.release_dir == 0)
            {
                msg += "-平台释放";
            }
            else if (requestEntity.release_dir == 1)
            {
                msg += "-主叫挂断";
            }
            else if (requestEntity.release_dir == 2)
            {
                msg += "-被叫挂断";
            }

            // Duration is release_time minus start_time in seconds. A start of 10:00:00 and a
            // release of 10:01:30 give 90. An unparsable time enters the subtraction as
            // DateTime.MinValue. A null record_url is stored as an empty string.
            DbHelper.CurrentDb.Execute("update VirtualMobileCallLog set Duration=@Duration,CallerType=@CallerType,StartTime=@StartTime,FinishTime=@FinishTime,StatusMessage='通话结束',CallIng=0,RecordUrl=@RecordUrl,FinishState=@FinishState where CallId=@CallId",
                new { FinishState = msg, Duration = (ParseTime(requestEntity.release_time) - ParseTime(requestEntity.start_time)).TotalSeconds, CallerType = callType, StartTime = ParseTime(requestEntity.start_time), FinishTime = ParseTime(requestEntity.release_time), RecordUrl = requestEntity.record_url ?? string.Empty, CallId = requestEntity.call_id });

            // Reads up to three durations for the binding, newest first. The notification is sent
            // to the binding's Called number only when exactly one call is logged and it lasted 0
            // seconds, that is, the first call on the binding did not connect. With no binding,
            // the BindId parameter is null, nothing matches and no notification is sent.
            List<int> topThree = DbHelper.CurrentDb.Fetch<int>("select top 3 Duration from VirtualMobileCallLog where BindId=@BindId order by Id desc", new { BindId = virtualMobileBindLog?.BindId });
            if (topThree.Count == 1 && topThree[0] == 0)
            {
                DH3THelper.SendCallNotify(virtualMobileBindLog.Called, virtualMobileBindLog.BindPhone);
            }

        }

        /// <summary>
        /// Handles the recording callback. It makes sure a row exists for call_id, then either
        /// flags the row or copies its recording into object storage.
        /// </summary>
        public void CallTape(CallTapeALiRequest requestEntity)
        {
            VirtualMobileCallLog virtualMobileCallLog = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileCallLog>("select * from VirtualMobileCallLog where CallId=@CallId", new { CallId = requestEntity.call_id });
            if (virtualMobileCallLog == null)
            {
                // The placeholder fills every text column with an empty string and every time with
                // now, so a later CallStart or CallEnd can update it by CallId.
                virtualMobileCallLog = new VirtualMobileCallLog
                {
                    BindId = requestEntity.subs_id,
                    CallId = requestEntity.call_id,
                    DownloadUrl = string.Empty,
                    Duration = 0,
                    CreateDate = DateTime.Today,
                    CreateTime = DateTime.Now,
                    BindPhone = string.Empty,
                    Called = string.Empty,
                    Caller = string.Empty,
                    CallerType = string.Empty,
                    CallIng = false,
                    CallTime = DateTime.Now,
                    FinishState = string.Empty,
                    FinishTime = DateTime.Now,
                    IsQualityInspection = false,
                    MediaContent = string.Empty,
                    MediaHtml = string.Empty,
                    ProhibitKwds = string.Empty,
                    RecordUrl = string.Empty,
                    StartTime = DateTime.Now,
                    StatusMessage = string.Empty
                };
                DbHelper.CurrentDb.Insert("VirtualMobileCallLog", "Id", virtualMobileCallLog);
            }
            // The recording address comes from the stored row, which CallEnd writes, and not from
            // this request. A row whose RecordUrl is still empty, such as a fresh placeholder,
            // only gets IsQualityInspection set.
            if (string.IsNullOrWhiteSpace(virtualMobileCallLog.RecordUrl))
            {
                DbHelper.CurrentDb.Execute("update VirtualMobileCallLog set IsQualityInspection=1 where CallId=@CallId", new { CallId = virtualMobileCallLog.CallId });
            }
            else
            {
                //下载录音到OSS上.
                try
                {
                    // The whole recording is downloaded into memory and uploaded from a
                    // MemoryStream. Any exception from the download or the upload is logged at
                    // debug level and swallowed, and DownloadUrl keeps its stored value.
                    using (WebClient wc = new WebClient())
                    {
                        var recordFile = wc.DownloadData(virtualMobileCallLog.RecordUrl);
                        using (MemoryStream ms = new MemoryStream(recordFile))
                        {
                            AliyunOSSHelper aliyunOSSHelper = new AliyunOSSHelper(ConfigService.IsDev);
                            // Path.Combine can produce backslashes on Windows, so they are turned
                            // into '/'. CallId "abc" becomes the key "upload/orderVoice/abc.mp3".
                            var keyname = Path.Combine("upload/orderVoice/", virtualMobileCallLog.CallId + ".mp3").Replace('\\', '/');

                            if (aliyunOSSHelper.PutObject(ms, keyname))
                            {
                                // The stored address is the fixed bucket prefix followed by the
                                // object key. It is written only when PutObject reports success.
                                string visitUrl = "https://media-bucket.example/" + keyname;
                                DbHelper.CurrentDb.Execute("update VirtualMobileCallLog set DownloadUrl=@DownloadUrl where CallId=@CallId", new { DownloadUrl = visitUrl, CallId = virtualMobileCallLog.CallId });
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
                    WxPayAPI.Log.Debug("下载录音失败", ex.Message + "\r\n" + ex.StackTrace, "");
                }
            }
        }


        /// <summary>
        /// 用户 司机 工人都可以看到接打电话记录 判断电话是不是属于自己的电话
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="query"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<VirtualMobileCallLog> Search(int page, int pageSize, Dictionary<string, string> query, string orderby = null)
        {
            // Builds the WHERE clause with positional placeholders @0, @1 and so on, in the
            // dictionary's enumeration order. objList is appended in the same order, so each index
            // lines up with its value.
            string where = " WHERE 1=1 ";
            List<object> objList = new List<object>();
            if (query.Count > 0)
            {
                int index = 0;
                foreach (var item in query)
                {
                    // Keys are matched in lower case, so "Tel" and "tel" take the same branch. The
                    // special keys add a condition even when their value is empty. Any other key
                    // is skipped when its value is empty.
                    switch (item.Key.ToLower())
                    {
                        // The key keeps its original casing as the column name, compared with "<".
                        // It must still pass CheckColumnName.
                        case "timeoutdate":
                            where += string.Format(" AND {0}<@{1} ", CheckColumnName(item.Key), index);
                            index++;
                            objList.Add(item.Value);
                            break;
                        // One placeholder serves both sides. {tel: X, star: S} gives " AND
                        // (caller=@0 or called=@0) AND createTime>=@1" with arguments [X, S].
                        case "tel":
                            where += string.Format(" AND (caller=@{0} or called=@{0})", index);
                            index++;
                            objList.Add(item.Value);
                            break;
                        case "star":
                            string val = item.Value;
                            where += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            objList.Add(val);
                            break;
                        case "end":
                            string val2 = item.Value;
                            where += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            objList.Add(val2);
                            break;
                        // Any other key is used as a column name for an equality test. A key that
                        // fails CheckColumnName makes the whole search throw ArgumentException.
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", CheckColumnName(item.Key), index);
                                index++;
                                objList.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // The ORDER BY text goes after the conditions only after it passes OrderByRegex. It is
            // trimmed first, and a clause that does not match throws.
            if (!string.IsNullOrWhiteSpace(orderby))
            {
                if (!OrderByRegex.IsMatch(orderby))
                {
                    throw new ArgumentException("Invalid order by clause.", "orderby");
                }
                where += " " + orderby.Trim();
            }
            WxPayAPI.Log.Info("vm", where, "");
            Page<VirtualMobileCallLog> result = DbHelper.CurrentDb.Page<VirtualMobileCallLog>(page, pageSize, where, objList.ToArray());
            return result;
        }
        public List<VirtualMobileCallLog> GetCallLog(string orderNo)
        {
            // Collects every binding id the order ever had. Call logs point to bindings, not to
            // orders.
            List<string> bindIds = DbHelper.CurrentDb.Fetch<string>("select BindId from VirtualMobileBindLog where OrderNo=@OrderNo", new { OrderNo = orderNo });
            // An order with no bindings returns an empty list without running the IN query, which
            // would otherwise get an empty id list.
            if (bindIds.Count == 0)
            {
                return new List<VirtualMobileCallLog>();
            }
            else
            {
                // Returns every call on any of the order's bindings, oldest first by Id.
                List<VirtualMobileCallLog> result = DbHelper.CurrentDb.Fetch<VirtualMobileCallLog>("select * from VirtualMobileCallLog where BindId in (@BindIds) order by Id asc", new { BindIds = bindIds });
                return result;
            }
        }

        /// <summary>
        /// Keeps per-day online time in a Redis hash: the key holds the date and the field is the
        /// userId. It always returns an empty string.
        /// </summary>
        public string GetUserLastViolation(int userType, string userId)
        {
            DateTime now = DateTime.Now;
            string redisKey = "user:online:" + now.Date.ToString("yyyyMMdd");
            UserOnLine userOnLine = RedisHelper.Hash_Get<UserOnLine>(redisKey, userId);
            if (userOnLine==null)
            {
                // On a user's first call of the day, the entry is created with the current time
                // and the default DurationSeconds.
                userOnLine = new UserOnLine
                {
                    UserId = userId,
                    LastOnLineTime = now,
                    UserType = userType
                };
            }
            else
            {
                if (userOnLine.LastOnLineTime.Date<now.Date)
                {
                    userOnLine.DurationSeconds = 0;
                }
                // Each later call adds 15 seconds. After the creating call, four more calls give
                // 60 seconds.
                userOnLine.DurationSeconds += 15;
                userOnLine.LastOnLineTime = now;
            }
            RedisHelper.Hash_Set(redisKey, userId, userOnLine);
            // The day's hash expires at midnight two days after today. The hash for day D lives
            // until the start of day D+2.
            RedisHelper.SetExpire(redisKey, now.Date.AddDays(2));
            return string.Empty;
        }
        /// <summary>
        /// Clears the user's Redis entry, then finds one violation and marks it read for the side
        /// given by userType: 1 uses the CId/CRead columns and 2 uses OId/ORead.
        /// </summary>
        public void ReadLastViolation(int userType, string vid, string userId)
        {
            RedisHelper.Remove("GetUserLastViolation:" + userId);
            Order_Violation_Log lastestOne = null;
            // A vid longer than 32 characters is not treated as an id. The newest unread violation
            // of the user is used instead. With any other userType in this branch, nothing is
            // found. A null vid throws here.
            if (vid.Length > 32)
            {
                if (userType == 1)
                {
                    lastestOne = DbHelper.CurrentDb.FirstOrDefault<Order_Violation_Log>("select top 1 * from Order_Violation_Log where CId=@CId and CRead=0 order by Id desc", new { CId = userId });
                }
                else if (userType == 2)
                {
                    lastestOne = DbHelper.CurrentDb.FirstOrDefault<Order_Violation_Log>("select top 1 * from Order_Violation_Log where OId=@OId and ORead=0 order by Id desc", new { OId = userId });
                }
            }
            else
            {
                lastestOne = DbHelper.CurrentDb.FirstOrDefault<Order_Violation_Log>("select top 1 * from Order_Violation_Log where VId=@VId", new { VId = vid });
            }
            // With the short-vid path, a row can be found for a userType other than 1 or 2; it is
            // then left unchanged.
            if (lastestOne != null)
            {
                if (userType == 1)
                {
                    DbHelper.CurrentDb.Execute("update Order_Violation_Log set CRead=1 where VId=@VId", new { VId = lastestOne.VId });
                }
                else if (userType == 2)
                {
                    DbHelper.CurrentDb.Execute("update Order_Violation_Log set ORead=1 where VId=@VId", new { VId = lastestOne.VId });
                }
            }
        }

        /// <summary>
        /// Returns one page of violation rows, enriched with party names, per-party violation
        /// counts and the order's cancel flag. dataCount receives the total number of matching
        /// rows.
        /// </summary>
        public List<Console_Order_Violation_Log> ViolationList(int page, int limit, string searchKwd, string handleStatus, string orderCancelStatus, out int dataCount)
        {
            List<string> wheres = new List<string>();
            wheres.Add("1=1");
            if (!string.IsNullOrWhiteSpace(searchKwd))
            {
                // An 11-character keyword is treated as a phone number and turned into a shipper
                // id and a worker id. The worker id falls back to a business id when the worker
                // lookup yields the empty Guid. A 19-character keyword is matched as OrderNo. Any
                // other length adds no condition.
                if (searchKwd.Length == 11)
                {
                    string cId = DbHelper.CurrentDb.ExecuteScalar<Guid>("select top 1 id from UserShipper where tel=@0", searchKwd).ToString();
                    string oId = DbHelper.CurrentDb.ExecuteScalar<Guid>("select top 1 id from UserWorker where tel=@0", searchKwd).ToString();
                    if (oId == Guid.Empty.ToString())
                    {
                        oId = DbHelper.CurrentDb.ExecuteScalar<Guid>("select top 1 id from UserBusiness where tel=@0", searchKwd).ToString();
                    }
                    wheres.Add("(CId= '" + cId + "' or OId = '" + oId + "')");
                }//手机号
                else if (searchKwd.Length == 19)
                {
                    wheres.Add("OrderNo=@Kwd");
                }
            }
            if (!string.IsNullOrWhiteSpace(handleStatus))
            {
                // bool.Parse accepts only "true" or "false" (case-insensitive, surrounding
                // whitespace ignored). Any other non-blank value throws FormatException.
                if (bool.Parse(handleStatus))
                {
                    wheres.Add("IsHandle=1");
                }
                else
                {
                    wheres.Add("IsHandle=0");
                }
            }
            if (!string.IsNullOrWhiteSpace(orderCancelStatus))
            {
                if (bool.Parse(orderCancelStatus))
                {
                    // Both cancel filters look only at orders created after a fixed cutoff, so
                    // violations on older orders are excluded whichever way the filter is set.
                    wheres.Add("OrderNo in (select orderNo from [Order] where cancelStatus>0 and createTime > '2024-04-01')");
                }
                else
                {
                    wheres.Add("OrderNo in (select orderNo from [Order] where cancelStatus=0 and createTime > '2024-04-01')");
                }
            }
            // The page starts at (page - 1) * limit rows. page 3 with limit 20 skips 40 rows and
            // returns up to 20.
            List<Order_Violation_Log> list = DbHelper.CurrentDb.Fetch<Order_Violation_Log>("select * from [Order_Violation_Log] where " + string.Join(" and ", wheres) + " order by Id desc Offset @Start Rows Fetch First @Limit Rows Only", new { Start = ((page - 1) * limit), Limit = limit, Kwd = searchKwd });
            // An empty page returns null with dataCount 0, even when rows exist on earlier pages.
            if (list.Count > 0)
            {
                dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [Order_Violation_Log] where " + string.Join(" and ", wheres), new { Start = ((page - 1) * limit), Limit = limit, Kwd = searchKwd });
                string[] cIds = list.Where(t => !string.IsNullOrWhiteSpace(t.CId)).Select(t => t.CId).ToArray();
                string[] oIds = list.Where(t => !string.IsNullOrWhiteSpace(t.OId)).Select(t => t.OId).ToArray();
                // When there are no ids, the "1=0" condition returns no rows and avoids an empty
                // IN list.
                List<UserShipper> userList = DbHelper.CurrentDb.Fetch<UserShipper>("select id,name,tel from UserShipper where " + (cIds.Any() ? "id in (@Ids)" : "1=0"), new { Ids = cIds });
                List<UserWorker> workerList = DbHelper.CurrentDb.Fetch<UserWorker>("select id,name,tel from UserWorker where " + (oIds.Any() ? "id in (@Ids)" : "1=0"), new { Ids = oIds });
                List<UserBusiness> driverList = DbHelper.CurrentDb.Fetch<UserBusiness>("select id,name,tel from UserBusiness where " + (oIds.Any() ? "id in (@Ids)" : "1=0"), new { Ids = oIds });
                List<Garletix.Content.Model.Order> orderList = DbHelper.CurrentDb.Fetch<Garletix.Content.Model.Order>("select orderNo,cancelStatus from [Order] where orderNo in (@OrderNos)", new { OrderNos = list.Select(t => t.OrderNo).ToArray() });//订单是否已取消
                // Counts are taken over every violation of each party, not just this page.
                List<Console_Order_Violation_Log> vialationCountList = DbHelper.CurrentDb.Fetch<Console_Order_Violation_Log>("select OId,count(*) as ViolationCount from Order_Violation_Log where OId in (@OIds) group by OId", new { OIds = oIds });
                List<Console_Order_Violation_Log> entityList = new List<Console_Order_Violation_Log>();
                // Names are matched in memory by comparing the Guid string case-insensitively.
                // OName is "name-tel" from the worker list, or from the business list when no
                // worker matches. An exception during this lookup is swallowed, so the row is
                // still added with whatever fields were already set.
                list.ForEach(item =>
                {
                    Console_Order_Violation_Log entity = new Console_Order_Violation_Log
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
                        MediaHtml = item.MediaHtml,
                        ViolationCount = vialationCountList.Where(t => t.OId == item.OId).Select(t => t.ViolationCount).FirstOrDefault(),
                        IsContinue = item.IsContinue
                    };
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(item.CId))
                        {
                            entity.CName = userList.Where(t => t.id.ToString().Equals(item.CId, StringComparison.OrdinalIgnoreCase)).Select(t => t.name).FirstOrDefault();
                        }
                        if (!string.IsNullOrWhiteSpace(item.OId))
                        {
                            entity.OName = workerList.Where(t => t.id.ToString().Equals(item.OId, StringComparison.OrdinalIgnoreCase)).Select(t => t.name + "-" + t.tel).FirstOrDefault();
                            if (string.IsNullOrWhiteSpace(entity.OName))
                            {
                                entity.OName = driverList.Where(t => t.id.ToString().Equals(item.OId, StringComparison.OrdinalIgnoreCase)).Select(t => t.name + "-" + t.tel).FirstOrDefault();
                            }
                        }

                        // A missing order gives the default cancelStatus 0, so IsOrderCancel is
                        // false.
                        entity.IsOrderCancel = orderList.Where(t => t.orderNo == entity.OrderNo).Select(t => t.cancelStatus).FirstOrDefault() > 0;
                    }
                    catch (Exception)
                    { }
                    entityList.Add(entity);
                });
                return entityList;
            }
            else
            {
                dataCount = 0;
                return null;
            }
        }

        /// <summary>
        /// Returns false when no manager is signed in. Otherwise it marks the violation handled
        /// with the result, the time, the manager's real name and IsContinue=1, lifts the account
        /// block, removes one matching block record, and returns true. A vid with no row makes
        /// entity null, and the next line throws NullReferenceException.
        /// </summary>
        public bool ChangeViolation(string vid, string handleResult)
        {
            Manager currentUser = ManagerUtils.GetCurrentUser();
            if (currentUser == null)
            {
                return false;
            }
            Order_Violation_Log entity = DbHelper.CurrentDb.FirstOrDefault<Order_Violation_Log>("select * from Order_Violation_Log where VId=@VId", new { VId = vid });
            Garletix.Content.Model.Order order = DbHelper.CurrentDb.FirstOrDefault<Garletix.Content.Model.Order>("select * from [order] where orderNo=@orderNo", new { orderNo = entity.OrderNo });
            DbHelper.CurrentDb.Execute("update Order_Violation_Log set IsHandle=1,HandleResult=@HandleResult,HandleTime=@HandleTime,Operator=@Operator,IsContinue=1 where VId=@VId", new { HandleResult = handleResult, HandleTime = DateTime.Now, Operator = currentUser.real_name, VId = vid });
            // OrderTypes 3 means the other party sits in UserWorker. Any other type clears the
            // block in UserBusiness.
            if (order.OrderTypes == 3)
            {
                DbHelper.CurrentDb.Execute("update UserWorker set isBlock=0,statusMsg='' where id=@OId", new { OId = entity.OId });//取消限制登录
            }
            else
            {
                DbHelper.CurrentDb.Execute("update UserBusiness set isBlock=0,statusMsg='' where id=@OId", new { OId = entity.OId });//取消限制登录
            }
            // The pattern "%" + orderNo matches block reasons that end with the order number. Only
            // the first such record for the user is deleted.
            WorkerBlockRecord workerBlockRecord = DbHelper.CurrentDb.FirstOrDefault<WorkerBlockRecord>("select top 1 * from WorkerBlockRecord where userid=@userid and reason like @reason", new { userid = entity.OId, reason = "%" + order.orderNo });
            if (workerBlockRecord != null)
            {
                DbHelper.CurrentDb.Execute("delete from WorkerBlockRecord where id=@id", new { id = workerBlockRecord.id });//取消限制登录
            }
            return true;
        }
    }
}

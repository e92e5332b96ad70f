/*
 * Times an API request and turns its client IP, token, path, query and body, headers and response
 * into a Log_Api record, which is queued on a Redis list or written to the file log instead. Start
 * must run first in the request: it starts the stopwatch, stamps createTime and stores the
 * stopwatch in HttpContext.Items under "sw". End then sets the shared httpContext field, which
 * ClientToken and GetRequestParame both read, so those two only work once End has assigned it.
 * Long fields are cut to fixed lengths, and for a listed set of paths the headers and response are
 * dropped before storing.
 */
using Garletix.Content.Model;
using Garletix.Common;
using Newtonsoft.Json;
using Garletix.Common.Redis;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Web;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 记录api请求日志
    /// </summary>
    public class APIRequestService
    {
        /// <summary>
        /// Stopwatch created by Start; End falls back to it when no timer is passed, and uses 0 if
        /// Start never ran on this instance.
        /// </summary>
        Stopwatch sw = null;

        /// <summary>
        /// Assigned at the top of End and read by ClientToken and GetRequestParame; it stays null
        /// until End runs.
        /// </summary>
        HttpContext httpContext;

        DateTime createTime;

        /// <summary>
        /// 构造函数
        /// </summary>
        public APIRequestService()
        { }

        /// <summary>
        /// 开始记录时间
        /// </summary>
        public void Start()
        {
            //秒表开始计时
            sw = new Stopwatch();
            sw.Start();
            createTime = DateTime.Now;
            // Items.Add throws if "sw" is already present, so Start can run only once per request.
            HttpContext.Current.Items.Add("sw", sw);
        }

        /// <summary>
        /// 记录时间
        /// </summary>
        /// <param name="timer"></param>
        /// <param name="resp">返回参数存储</param>
        public long End(Stopwatch timer = null, string resp = "")
        {
            httpContext = HttpContext.Current;
            if (httpContext == null)
            {
                return 0;
            }
            // A non-empty "ReFund" item in the current request suppresses logging entirely, and
            // End returns 0.
            if (!string.IsNullOrWhiteSpace(HttpContext.Current.Items["ReFund"]?.ToString()))
            {
                return 0;
            }

            // createTime is default(DateTime) when Start was not called on this instance; any
            // value before the fixed cutoff is replaced by the current time, so the record gets a
            // real timestamp.
            if(createTime < DateTime.Parse("2024-03-19"))
            {
                createTime = DateTime.Now;
            }

            var model = new Log_Api
            {
                ClientIp = DTRequest.GetIP(),
                Token = ClientToken ?? string.Empty,
                DurationSecond = (timer != null ? timer.ElapsedMilliseconds : sw != null ? sw.ElapsedMilliseconds : 0),
                CreateDate = createTime.Date,
                CreateTime = createTime,
                ServerIp = System.Configuration.ConfigurationManager.AppSettings["ServerIp"],
                RequestUrl = httpContext.Request.Path,
                RequestData = HttpUtility.UrlDecode(GetRequestParame(httpContext.Request), Encoding.UTF8),
            };
            // IPs over 20 characters keep their first 20 plus a marker; for example, a
            // 45-character forwarded list is stored as 20 characters and the marker.
            if (model.ClientIp.Length > 20)
            {
                model.ClientIp = model.ClientIp.Substring(0, 20) + "省略";
            }

            var headers = new Dictionary<string, string>();
            foreach (var key in httpContext.Request.Headers.AllKeys)
            {
                // The Headers indexer joins repeated values for one name into a single
                // comma-separated string, so each key is added only once.
                headers.Add(key, httpContext.Request.Headers[key]);
            }
            model.RequestHeaders = JsonConvert.SerializeObject(headers);
            // Header JSON over 1450 characters keeps the first 1450 plus the marker; RequestData
            // below uses the same limit.
            if (model.RequestHeaders.Length > 1450)
            {
                model.RequestHeaders = model.RequestHeaders.Substring(0, 1450) + "超长省略...";
            }
            model.ResponseData = resp;
            // The check is at 1000 but the cut is at 900: a 1200-character response keeps 900
            // characters plus the marker, while one of exactly 1000 is stored whole.
            if (model.ResponseData.Length > 1000)
            {
                model.ResponseData = model.ResponseData.Substring(0, 900) + "超长省略...";
            }
            if (model.RequestData.Length > 1450)
            {
                model.RequestData = model.RequestData.Substring(0, 1450) + "超长省略...";
            }
            //新增REDIS缓存后,变更为不保存RequestHeaders
            string[] strApi = new string[] { "SendCodeByClientType", "GetOrderTreasureChest", "GetCenterInfo", "GetWorkingWorkerOrderList", "GetWorkerDisplayInfo",
                "GetWorkerIsBlockSysNotify", "GetWorkerMessageList", "GetAllNoticeInfoList", "OrderInfo", "GetIndexIconAndReminderList","GetWorkerOpenScreenAdList",
                "GetWorkerInfoStatus","GetFriendList","GetCenterIconList","GetAdList","GetWorkerBlockList","GetReminderByCityAndReciveType","GetOrderListByStatusAndOrderType",
                "UpdateGps","GetSlideVerify","GetXingshiCardInfo","GetReminderByCityAndReciveType","GetWorkerOrderEstimatePrice","SetWorkStatus","GetAreaContextByCity","GetNoticeWx",
                "GetDriverOpenScreenAdList","GetWorkerSchoolSettingInfo","GetUserVIPInfo","GetAreaWorkerTypeListByNeedCard","GetMsgByStatus","GetPackageListByMidGroup","GetWorkerOrderPicList",
                "GeDriverOrderListByCity"
            };
            // Matching is a substring test on the path, so any path that contains one of these
            // names, even inside a longer name, has its headers and response cleared.
            if (strApi.Any(t => httpContext.Request.Path.Contains(t)))
            {
                model.RequestHeaders = model.ResponseData = string.Empty;
            }

            try
            {
                // The list key embeds the bool, so outside dev it is "log:api:False". In dev, or
                // once that list holds more than 50000 entries, the record goes to the file log
                // and End returns 0 without queuing.
                if (ConfigService.IsDev || RedisHelper.List_Count($"log:api:{ConfigService.IsDev}") > 50000)
                {
                    WxPayAPI.Log.Info("Api_Log", JsonConvert.SerializeObject(model), "");
                    return 0;
                }
                else
                {
                    RedisHelper.Enqueue($"log:api:{ConfigService.IsDev}", JsonConvert.SerializeObject(model));
                }
            }
            catch (Exception ex)
            {
                //保存失败
                WxPayAPI.Log.Error("保存日志失败", $"{ex.Message}=========================================\r\n{JsonConvert.SerializeObject(model)}");
            }
            // Reached after queuing or after a caught failure; this method never sets Id, so the
            // value comes from Log_Api itself.
            return model.Id;
        }

        /// <summary>
        /// 获取请求的参数和数据包
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string GetRequestParame(HttpRequest request)
        {
            // Builds "?query-body"; for example, query a=1 and b=2 with body {"x":1} yields
            // "?a=1&b=2-{"x":1}".
            var postData = string.Empty;
            var queryData = new List<string>();
            foreach (var item in request.QueryString.AllKeys)
            {
                queryData.Add(item + "=" + request.QueryString[item]);
            }
            try
            {
                if (request == null)
                    return string.Empty;
                //表单请求参数
                if (request.Form.HasKeys())
                {
                    var postObj = new Dictionary<string, string>();
                    foreach (var item in request.Form.AllKeys)
                    {
                        postObj.Add(item, request.Form[item] ?? string.Empty);
                    }
                    // Form fields are serialized to JSON here, but when the body read that follows
                    // succeeds, it overwrites postData.
                    postData = JsonConvert.SerializeObject(postObj);
                }
                //POST请求参数
                using (var s = httpContext.Request.InputStream)
                {
                    // The pipeline may already have read the input stream, so it is rewound to
                    // read the whole body from the start.
                    s.Position = 0;
                    //将流从0开始读，默认从末尾
                    var postLength = (int)s.Length;

                    var postBytes = new byte[postLength];

                    // The whole body is read in one call and then decoded as UTF-8.
                    s.Read(postBytes, 0, postLength);
                    s.Close();
                    postData = Encoding.UTF8.GetString(postBytes);
                }
            }
            catch (Exception err)
            {
                // Any failure while reading the form or the body returns an empty string, so the
                // query pairs gathered above are lost as well.
                return string.Empty;
            }
            return $"?{string.Join("&", queryData)}-{postData}";
        }

        /// <summary>
        /// 获得头部信息里面的token值或者查询里面的token值
        /// </summary>
        private string ClientToken
        {
            get
            {
                // The query string wins over the header when both carry a token. Key matching is
                // exact and case-sensitive, and any exception, such as httpContext still being
                // null, falls through to an empty result.
                try
                {
                    //请求连接带的值
                    if (httpContext.Request.QueryString.AllKeys.Contains("token"))
                    {
                        return httpContext.Request.QueryString.Get("token");
                    }
                    else if (httpContext.Request.Headers.AllKeys.Contains("token"))//头部信息带的值
                    {
                        return httpContext.Request.Headers.Get("token");
                    }
                }
                catch (Exception ex)
                {

                }
                return string.Empty;
            }
        }
    }
}

/*
 * Creates a privacy-number binding by posting JSON to an HTTPS service, authenticated with an
 * X-AKSK header that carries an HMAC-SHA256 digest of a nonce and a timestamp. UnBind and
 * DelayBind instead call the Dyplsapi OpenAPI actions UnbindSubscription and UpdateSubscription,
 * using CreateClient, CreateApiInfo and a fixed pool key. Bind wraps the service's parsed reply in
 * BindResult. The class keeps no state between calls apart from its constant key and secret.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garletix.Common;
using WxPayAPI;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using AlibabaCloud.OpenApiClient.Models;
using Garletix.Common;
using Tea;
using AlibabaCloud.TeaUtil;
using AlibabaCloud.OpenApiUtil;
using AlibabaCloud.OpenApiClient;
using Aliyun.OSS;
using Aliyun.OSS.Common;
namespace Garletix.Common.Cyvaria
{
  public static class VirtualMobileHW
{
        /// <summary>
        /// 分配给你的key
        /// </summary>
        private const string APP_KEY = "YOUR_APP_KEY";

        /// <summary>
        /// 唯一加密的字符串，用于生成token，切勿对外泄露该字符串
        /// </summary>
        private const string APP_Secret = "YOUR_APP_SECRET";
        /// <summary>
        /// 绑定隐私号
        /// </summary>
        /// <param name="telA">绑定手机号</param>
        /// <param name="telB">被绑定手机号</param>
        /// <param name="expireTime">绑定关系的有效期为自然天。假如绑定关系有效期为3天，从下单日凌晨0点起始计算</param>
        /// <returns></returns>
        public static BindResult Bind(string telA, string telB, DateTime expireTime)
        {
            var client = CreateClient();
            var apiParams = CreateApiInfo("BindAxb");
            // Both numbers get a "+86" prefix. duration is whole days from today's midnight to
            // expireTime, rounded up: an expireTime of tomorrow at 15:00 gives 1.625 days, which
            // becomes 2, and later today gives 1.
            var body = new Dictionary<string, object>()
            {
                {"callerNum","+86"+telA },
                {"areaMatchMode","1" },
                {"calleeNum","+86"+telB },
                {"duration",(int)Math.Ceiling((expireTime-DateTime.Today).TotalDays) },
                {"recordFlag","true" },
            };
            try
            {
                var jsonBody = JsonConvert.SerializeObject(body);
                using (var client2 = new HttpClient())
                {
                    // The client waits at most 3 seconds. A timeout surfaces through .Result as an
                    // exception and becomes a failed BindResult.
                    client2.Timeout = TimeSpan.FromSeconds(3);
                    var requestContent = new StringContent(jsonBody, Encoding.UTF8);
                    requestContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                    // This Authorization value is fixed. The per-request credentials travel in the
                    // X-AKSK header added to the content below.
                    client2.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "AKSK realm=\"SDP\",profile=\"UsernameToken\",type=\"Appkey\"");
                    string Nonce = Guid.NewGuid().ToString("N");
                    // Created is the UTC time in ISO 8601 format. The same string is
                    // both hashed and sent, so the two always agree.
                    string Created = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
                    // PasswordDigest is the Base64 of HMAC-SHA256 keyed by APP_Secret over Nonce
                    // followed by Created. Nonce is a fresh 32-hex-digit GUID for each request.
                    string PasswordDigest = Sha256(APP_Secret, Nonce + Created);
                    requestContent.Headers.Add("X-AKSK", "UsernameToken Username=\"" + APP_KEY + "\",PasswordDigest=\"" + PasswordDigest + "\",Nonce=\"" + Nonce + "\",Created=\"" + Created + "\"");
                    var response= client2.PostAsync("https://rtcpns.cn-north-1.myhuaweicloud.com/rest/caas/relationnumber/partners/v1.0",requestContent).Result;
                    var responseContent = response.Content.ReadAsStringAsync().Result;
                    // IsSuccess only means a reply arrived and parsed as JSON. The service's
                    // outcome is in Result.resultcode, which its doc gives as "0" on success.
                    var result = JsonConvert.DeserializeObject<BindRequestResult>(responseContent);
                    return new BindResult() { IsSuccess = true, Result = result, Message = "ok" };
                }
            }
            catch (Exception ex)
            {
                Log.Error("获取华为隐私号失败", ex.Message + "\r\n" + ex.StackTrace);
                return new BindResult() { IsSuccess = false, Result = null, Message = ex.Message };
            }
        }
        /// <summary>
        /// The secret's UTF-8 bytes are the HMAC key. The 32-byte MAC is returned as a 44-character
        /// Base64 string.
        /// </summary>
        private static string Sha256(string appSecret, string text)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(appSecret)))
            {
                byte[] encryptBytes = hmac.ComputeHash(Encoding.UTF8.GetBytes(text));
                return Convert.ToBase64String(encryptBytes);
            }
        }
        /// <summary>
        /// 解绑隐私号
        /// </summary>
        /// <param name="bindid"></param>
        public static void UnBind(string bindid, string bindPhone)
        {
            // Unlike Bind, this goes to the Dyplsapi OpenAPI with a fixed pool key, and the call
            // is made even when bindid or bindPhone is blank.
            var client = CreateClient();
            var apiParams = CreateApiInfo("UnbindSubscription");
            var body = new Dictionary<string, object>()
            {
                {"PoolKey","YOUR_POOL_KEY" },
                {"SubsId",bindid},
                {"SecretNo",bindPhone}
            };
            var runtime = new AlibabaCloud.TeaUtil.Models.RuntimeOptions();

            var request = new AlibabaCloud.OpenApiClient.Models.OpenApiRequest
            {
                Query = AlibabaCloud.OpenApiUtil.Client.Query(body)
            };
            try
            {
                // Logs the request parameters before the call, so the log still shows what was
                // sent if the call then throws.
                Log.Debug("解绑阿里隐私号", JsonConvert.SerializeObject(new { body = body }));
                var response = client.CallApi(apiParams, request, runtime);
                var res = JsonConvert.SerializeObject(response);
                Log.Debug("解绑阿里隐私号成功", res);
            }
            catch (Exception ex)
            {
                // Errors are logged with any inner exception and not returned, so the caller
                // cannot tell whether the unbind took effect.
                Log.Error("解绑阿里隐私号失败", ex.Message + "\r\n" + ex.StackTrace + "\r\n" + ex.InnerException?.Message + "\r\n" + ex.InnerException?.StackTrace);
            }
        }
        /// <summary>
        /// 延期隐私号绑定
        /// </summary>
        /// <param name="bindid">绑定关系ID</param>
        /// <param name="bindPhone">隐私号</param>
        /// <param name="expireTime">新的过期时间</param>
        /// <returns>是否成功</returns>
        public static bool DelayBind(string bindid, string bindPhone, DateTime expireTime)
        {
            var client = CreateClient();
            var apiParams = CreateApiInfo("UpdateSubscription");
            // Expiration is the new local-time expiry as "yyyy-MM-dd HH:mm:ss", and "updateExpire"
            // limits the update to that field.
            var body = new Dictionary<string, object>()
            {
                {"PoolKey","YOUR_POOL_KEY" },
                {"SubsId",bindid},
                {"PhoneNoX",bindPhone },
                {"Expiration",expireTime.ToString("yyyy-MM-dd HH:mm:ss")},
                {"OperateType","updateExpire"}
            };
            var runtime = new AlibabaCloud.TeaUtil.Models.RuntimeOptions();

            var request = new AlibabaCloud.OpenApiClient.Models.OpenApiRequest
            {
                Query = AlibabaCloud.OpenApiUtil.Client.Query(body)
            };
            try
            {
                var response = client.CallApi(apiParams, request, runtime);
                var res = JsonConvert.SerializeObject(response);
                Log.Debug("延期阿里隐私号成功", res);
            }
            catch (Exception ex)
            {
                Log.Error("延期阿里隐私号失败", ex.Message + "\r\n" + ex.StackTrace);
                // false is returned only when an exception is thrown. A completed call returns
                // true without its body being checked.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the OpenAPI config inline with the access keys and the Dyplsapi endpoint. A new
        /// client is made on each call.
        /// </summary>
        private static AlibabaCloud.OpenApiClient.Client CreateClient()
        {
            var config = new AlibabaCloud.OpenApiClient.Models.Config()
            {
                AccessKeyId = "YOUR_ACCESS_KEY_ID",
                AccessKeySecret = "YOUR_ACCESS_KEY_SECRET",
            };
            config.Endpoint = "dyplsapi.aliyuncs.com";
            return new AlibabaCloud.OpenApiClient.Client(config);
        }
        /// <summary>
        /// Same RPC description as the other OpenAPI calls. The action name picks the operation,
        /// and Version must match that API.
        /// </summary>
        private static AlibabaCloud.OpenApiClient.Models.Params CreateApiInfo(string action)
        {
            var params_ = new AlibabaCloud.OpenApiClient.Models.Params()
            {
                Action = action,
                Version = "2017-05-25",
                Protocol = "HTTPS",
                Method = "POST",
                AuthType = "AK",
                Style = "RPC",
                Pathname = "/",
                ReqBodyType = "json",
                BodyType = "json",
            };
            return params_;
        }
        /// <summary>
        /// 绑定响应
        /// </summary>
        public class BindRequestResult
        {
            /// <summary>
            /// 0成功  其余均失败
            /// </summary>
            public string resultcode { get; set; }
            /// <summary>
            /// Text that accompanies resultcode, read from the same reply.
            /// </summary>
            public string resultdesc { get; set; }
            /// <summary>
            /// 绑定关系唯一标识
            /// </summary>
            public string subscriptionId { get; set; }
            /// <summary>
            /// 隐私号：平台自助解绑时，需进行该号码的加密，加密方式和接口验签方式相同
            /// </summary>
            public string relationNum { get; set; }
            /// <summary>
            /// 呼叫方向
            /// 0：2个手机号虚拟化隐私保护方式呼叫
            /// 5：隐私号呼叫指定的真实号码
            /// 7：被指定的真实号码呼叫隐私号
            /// </summary>
            public int callDirection { get; set; }
            /// <summary>
            /// 绑定关系有效期：0：硬解绑 -1：实时有效正整数：N天有效
            /// </summary>
            public int duration { get; set; }
            /// <summary>
            /// 通话最大时长
            /// </summary>
            public int maxDuration { get; set; }
        }
        /// <summary>
        /// Result is the parsed reply, or null when the request threw. Message is "ok" or the
        /// exception text.
        /// </summary>
        public class BindResult
        {
            public bool IsSuccess { get; set; }
            public BindRequestResult Result { get; set; }
            public string Message { get; set; }
        }


    }
}

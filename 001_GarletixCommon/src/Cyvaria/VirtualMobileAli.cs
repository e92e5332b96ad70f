/*
 * Manages privacy-number bindings through the Alibaba Cloud Dyplsapi OpenAPI. Bind calls BindAxb,
 * DelayBind calls UpdateSubscription and UnBind calls UnbindSubscription. Each call builds a fresh
 * generic client from GetClientConfig, takes RPC parameters from CreateApiInfo and sends a
 * dictionary flattened into query parameters. The SubsId and SecretNo that Bind returns go back
 * into UnBind and DelayBind as bindid and bindPhone, along with the same pool key. ReportAuth is a
 * separate path with three steps in order: it fetches an upload policy, downloads an image by URL
 * and posts it to OSS, then submits the real-name record that points at the uploaded object. No
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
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
using System.Linq;
using AlibabaCloud.SDK.Dyplsapi20170525.Models;
using AlibabaCloud.SDK.Dyplsapi20170525;
namespace Garletix.Common.Cyvaria
{
  public static class VirtualMobileAli
{
        /// <summary>
        /// Shared by the generic client and by the typed Dyplsapi client in GetReportOssConfig and
        /// PostInfo, so every call uses the same keys and endpoint.
        /// </summary>
        private static AlibabaCloud.OpenApiClient.Models.Config GetClientConfig()
        {

            var config = new AlibabaCloud.OpenApiClient.Models.Config()
            {
                AccessKeyId = "YOUR_ACCESS_KEY_ID",
                AccessKeySecret = "YOUR_ACCESS_KEY_SECRET",
            };
            config.Endpoint = "dyplsapi.aliyuncs.com";
            return config;
        }

        private static AlibabaCloud.OpenApiClient.Client CreateClient()
        {
            return new AlibabaCloud.OpenApiClient.Client(GetClientConfig());
        }
        /// <summary>
        /// Describes an RPC-style HTTPS POST signed with the access key. Action selects the
        /// operation, and Version must match the API version the actions belong to. Callers pass
        /// their values through the request's Query, not a body.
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
        /// 绑定隐私号
        /// </summary>
        /// <param name="telA">绑定手机号</param>
        /// <param name="telB">被绑定手机号</param>
        /// <param name="expireTime">绑定关系的有效期为自然天。假如绑定关系有效期为3天，从下单日凌晨0点起始计算</param>
        /// <returns></returns>
        public static BindResult Bind(string telA, string telB, DateTime expireTime, string orderNo, string orderCity, string poolKey = "")
        {
            // When both numbers are the same, no API call is made. The method reports success with
            // SecretNo set to that number and an empty SubsId. Because of the empty SubsId, a
            // later UnBind on this result returns without calling the service, and DelayBind
            // returns true without calling it.
            if (telA == telB)
            {
                return new BindResult() { IsSuccess = true, Message = "ok", Result = new SecretBindDTO() { SecretNo = telA, Extension = string.Empty, SubsId = string.Empty } };
            }
            var client = CreateClient();
            var apiParams = CreateApiInfo("BindAxb");
            // A blank poolKey falls back to the default key. UnBind and DelayBind apply the same
            // fallback, so a binding made with the default can be managed without passing a key.
            // Expiration is the local time as "yyyy-MM-dd HH:mm:ss", recording is on, and orderNo
            // goes in as OutId.
            var body = new Dictionary<string, object>()
            {
                {"PoolKey", string.IsNullOrWhiteSpace(poolKey)?"YOUR_POOL_KEY":poolKey},
                {"PhoneNoA",telA },
                {"PhoneNoB",telB },
                {"Expiration",expireTime.ToString("yyyy-MM-dd HH:mm:ss")},
                {"IsRecordingEnabled",true },
                {"ExpectCity",orderCity },
                {"OutId",orderNo},
            };
            var runtime = new AlibabaCloud.TeaUtil.Models.RuntimeOptions();

            // Query flattens the dictionary into string query parameters for the RPC call.
            var request = new AlibabaCloud.OpenApiClient.Models.OpenApiRequest
            {
                Query = AlibabaCloud.OpenApiUtil.Client.Query(body)
            };
            try
            {
                var response = client.CallApi(apiParams, request, runtime);
                // If "body" is not a dictionary, r is null and the next line throws. If it has no
                // SecretBindDTO entry, the lookup throws. Both cases land in the catch and return
                // a failure carrying the exception message.
                var r = (response["body"]) as Dictionary<string, object>;
                var result = r["SecretBindDTO"];
                // Converts the untyped dictionary to JSON and back, so its entries fill
                // SecretBindDTO by property name.
                var bind = Newtonsoft.Json.JsonConvert.DeserializeObject<SecretBindDTO>(Newtonsoft.Json.JsonConvert.SerializeObject(result));
                // Success here means the call returned and the body contained SecretBindDTO. The
                // body's Code field is not examined.
                return new BindResult() { IsSuccess = true, Result = bind, Message = "ok" };
            }
            catch (Exception ex)
            {
                Log.Error("获取阿里隐私号失败", ex.Message + "\r\n" + ex.StackTrace);
                return new BindResult() { IsSuccess = false, Result = null, Message = ex.Message };
            }
        }
        /// <summary>
        /// 解绑隐私号
        /// </summary>
        /// <param name="bindid"></param>
        /// <param name="poolKey">号池Key，与绑定时相同</param>
        public static void UnBind(string bindid, string bindPhone, string poolKey = "")
        {
            // A blank id or number returns without calling the service. That covers the
            // same-number result from Bind, whose SubsId is empty.
            if (string.IsNullOrWhiteSpace(bindid) || string.IsNullOrWhiteSpace(bindPhone))
            {
                return;
            }
            var client = CreateClient();
            var apiParams = CreateApiInfo("UnbindSubscription");
            var body = new Dictionary<string, object>()
            {
                {"PoolKey", string.IsNullOrWhiteSpace(poolKey)?"YOUR_POOL_KEY":poolKey},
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
                // Failures show up only as exceptions. The response is not checked for a result
                // code.
                var response = client.CallApi(apiParams, request, runtime);
                var res = JsonConvert.SerializeObject(response);
            }
            catch (Exception ex)
            {
                // The null-conditional access lets the log entry include the inner exception when
                // there is one, and it adds empty parts when there is none.
                Log.Error("解绑阿里隐私号失败", ex.Message + "\r\n" + ex.StackTrace + "\r\n" + ex.InnerException?.Message + "\r\n" + ex.InnerException?.StackTrace);
            }
        }
        /// <summary>
        /// 延期隐私号绑定
        /// </summary>
        /// <param name="bindid">绑定关系ID</param>
        /// <param name="bindPhone">隐私号</param>
        /// <param name="expireTime">新的过期时间</param>
        /// <param name="poolKey">号池Key，与绑定时相同</param>
        /// <returns>是否成功</returns>
        public static bool DelayBind(string bindid, string bindPhone, DateTime expireTime, string poolKey = "")
        {
            // A blank id or number counts as nothing to extend and reports true without a call,
            // matching Bind's same-number result.
            if (string.IsNullOrWhiteSpace(bindid) || string.IsNullOrWhiteSpace(bindPhone))
            {
                return true;
            }
            var client = CreateClient();
            var apiParams = CreateApiInfo("UpdateSubscription");
            // The new Expiration uses the same local-time format as Bind, and OperateType
            // "updateExpire" tells the service to change only the expiry.
            var body = new Dictionary<string, object>()
            {
                {"PoolKey", string.IsNullOrWhiteSpace(poolKey)?"YOUR_POOL_KEY":poolKey},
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
                // true without its body code being checked.
                return false;
            }
            return true;
        }


        /// <summary>
        /// 上报实名认证信息
        /// </summary>
        public static bool ReportAuth(string phone, string name, string cardNumber, string headImgUrl)
        {
            #region 阿里云安全合规 OSS───临时上传身份信息
            //实名认证信息录入       接入方式：OSS直传
            var ossConfig = GetReportOssConfig();
            // Without an upload policy there is nowhere to put the photo, so the method fails
            // before downloading anything.
            if (ossConfig == null)
            {
                return false;
            }
            // Neither this method nor UploadImageFromUrl catches errors, so a failed download or
            // upload propagates to the caller instead of returning false.
            var headImgOssPath = UploadImageFromUrl(ossConfig, headImgUrl);
            #endregion

            #region 阿里云安全合规 隐私保护
            //录入A号码实名认证信息
            return PostInfo(phone, name, cardNumber, headImgOssPath);
            #endregion
        }

        /// <summary>
        /// Returns null on any failure or on a non-"OK" code. The caller then reports failure
        /// without uploading.
        /// </summary>
        private static AlibabaCloud.SDK.Dyplsapi20170525.Models.GetDyplsOSSInfoForUploadFileResponseBody.GetDyplsOSSInfoForUploadFileResponseBodyData GetReportOssConfig()
        {
            // A typed Dyplsapi client, built from the same config, asks for OSS upload credentials
            // for the "phone_card" business type.
            AlibabaCloud.SDK.Dyplsapi20170525.Client client = new AlibabaCloud.SDK.Dyplsapi20170525.Client(GetClientConfig());
            AlibabaCloud.SDK.Dyplsapi20170525.Models.GetDyplsOSSInfoForUploadFileRequest getDyplsOSSInfoForUploadFileRequest = new AlibabaCloud.SDK.Dyplsapi20170525.Models.GetDyplsOSSInfoForUploadFileRequest
            {
                BizType = "phone_card"
            };
            AlibabaCloud.TeaUtil.Models.RuntimeOptions runtime = new AlibabaCloud.TeaUtil.Models.RuntimeOptions();
            try
            {
                AlibabaCloud.SDK.Dyplsapi20170525.Models.GetDyplsOSSInfoForUploadFileResponse getDyplsOSSInfoForUploadFileResponse = client.GetDyplsOSSInfoForUploadFileWithOptions(getDyplsOSSInfoForUploadFileRequest, runtime);
                // Both HTTP 200 and Body.Code "OK" are required. The returned Data carries the
                // Host, Policy, Signature, AccessKeyId and StartPath that UploadImageFromUrl uses.
                if (getDyplsOSSInfoForUploadFileResponse.StatusCode == 200 && getDyplsOSSInfoForUploadFileResponse.Body.Code == "OK")
                {
                    return getDyplsOSSInfoForUploadFileResponse.Body.Data;
                }
            }
            catch (Tea.TeaException error)
            {
                // 如有需要，请打印 error
                Console.WriteLine(error.Message);
            }
            catch (Exception _error)
            {
                // Other exceptions are wrapped in a TeaException only to print the message to the
                // console, the same as the Tea branch. Nothing is written to Log.
                Tea.TeaException error = new Tea.TeaException(new Dictionary<string, object>
                {
                    {
                        "message",
                        _error.Message
                    }
                });
                // 如有需要，请打印 error
                Console.WriteLine(error.Message);
            }
            return null;
        }

        /// <summary>
        /// 上传图片返回oss地址
        /// </summary>
        /// <param name="config"></param>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        private static string UploadImageFromUrl(AlibabaCloud.SDK.Dyplsapi20170525.Models.GetDyplsOSSInfoForUploadFileResponseBody.GetDyplsOSSInfoForUploadFileResponseBodyData config, string imageUrl)
        {
            // 下载图片
            using (HttpClient httpClient = new HttpClient())
            {
                // Blocks on .Result, so a failed download surfaces as an AggregateException. The
                // response status is not checked before its bytes are used.
                byte[] imageBytes = httpClient.GetAsync(imageUrl).Result.Content.ReadAsByteArrayAsync().Result;
                // The extension is taken from the URL, so ".../face.png" keeps ".png" and a URL
                // without one gets ".jpg".
                var _extension = System.IO.Path.GetExtension(imageUrl);
                var extension = string.IsNullOrEmpty(_extension) ? ".jpg" : _extension;
                //拼装上传路径
                string imagePath = config.StartPath + "/" + Guid.NewGuid().ToString("N") + extension;
                // The object key is StartPath, a slash, a 32-hex-digit GUID and the extension.
                // With StartPath "p" that gives "p/<32 hex>.png", so each upload gets a new key.
                using (var memoryStream = new System.IO.MemoryStream(imageBytes))
                {
                    var imageStreamContent = new StreamContent(memoryStream);

                    //构建multipart/form-data格式的表单数据
                    var formData = new MultipartFormDataContent(string.Format("-----{0}", Guid.NewGuid()))
                    {
                        { new ByteArrayContent(Encoding.UTF8.GetBytes(config.Signature)), "\"Signature\"" },
                        { new ByteArrayContent(Encoding.UTF8.GetBytes(config.Policy)), "\"policy\"" },
                        { new ByteArrayContent(Encoding.UTF8.GetBytes(config.AccessKeyId)), "\"OSSAccessKeyId\"" },
                        { new ByteArrayContent(Encoding.UTF8.GetBytes(imagePath)), "\"key\"" },
                        { imageStreamContent, "\"file\"", "\"" + imagePath + "\"" }
                    };
                    // MultipartFormDataContent stores the boundary parameter in quotes. Removing
                    // them sends the boundary bare in the Content-Type header.
                    var boundary = formData.Headers.ContentType.Parameters.First(o => o.Name == "boundary");
                    boundary.Value = boundary.Value.Replace("\"", String.Empty);
                    // Adding content with a file name sets both filename and filename*. Clearing
                    // FileNameStar leaves only the plain filename parameter in the part header.
                    imageStreamContent.Headers.ContentDisposition.FileNameStar = null;
                    //发送HTTPS POST请求
                    var responseString = httpClient.PostAsync(config.Host, formData).Result.Content.ReadAsStringAsync().Result;
                    // An empty reply body returns the object key. A non-empty reply is returned in
                    // place of the key, and ReportAuth passes it on to PostInfo as the photo path.
                    return string.IsNullOrWhiteSpace(responseString) ? imagePath : responseString;
                }
            }
        }

        /// <summary>
        /// 录入A号码实名认证信息
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="name"></param>
        /// <param name="cardNumber"></param>
        /// <param name="headImgOssPath"></param>
        private static bool PostInfo(string phone, string name, string cardNumber, string headImgOssPath)
        {
            // The group id and DocumentType 1 are fixed values. IdCardAlivePhoto is the string
            // that UploadImageFromUrl returned.
            AlibabaCloud.SDK.Dyplsapi20170525.Client client = new AlibabaCloud.SDK.Dyplsapi20170525.Client(GetClientConfig());
            AlibabaCloud.SDK.Dyplsapi20170525.Models.CreatePhoneNoAReportRequest createPhoneNoAReportRequest = new AlibabaCloud.SDK.Dyplsapi20170525.Models.CreatePhoneNoAReportRequest
            {
                CustName = name,
                PhoneNoA = phone,
                ANoWhiteGroupId = 10000686L,
                DocumentType = 1L,
                DocumentNumber = cardNumber,
                IdCardAlivePhoto = headImgOssPath
            };
            AlibabaCloud.TeaUtil.Models.RuntimeOptions runtime = new AlibabaCloud.TeaUtil.Models.RuntimeOptions();
            try
            {
                AlibabaCloud.SDK.Dyplsapi20170525.Models.CreatePhoneNoAReportResponse response = client.CreatePhoneNoAReportWithOptions(createPhoneNoAReportRequest, runtime);
                // The record counts as accepted only with HTTP 200 and Body.Success true.
                if (response.StatusCode == 200 && response.Body.Success == true)
                {
                    return true;
                }
            }
            catch (Tea.TeaException error)
            {
                // 如有需要，请打印 error
                Console.WriteLine(error.Message);
            }
            catch (Exception _error)
            {
                Tea.TeaException error = new Tea.TeaException(new Dictionary<string, object>
                {
                    {
                        "message",
                        _error.Message
                    }
                });
                // 如有需要，请打印 error
                Console.WriteLine(error.Message);
            }
            // Reached when the service rejects the record or an exception was printed.
            return false;
        }

        /// <summary>
        /// 绑定响应
        /// </summary>
        public class SecretBindDTO
        {
            /// <summary>
            ///错误码传透返回
            /// </summary>
            public string Extension { get; set; }
            /// <summary>
            /// 隐私号
            /// </summary>
            public string SecretNo { get; set; }
            /// <summary>
            /// 主叫号码与隐私号的绑定关系ID，可用于指定号码解绑、更新绑定关系过期时间
            /// </summary>
            public string SubsId { get; set; }
        }

        /// <summary>
        /// IsSuccess comes with Message "ok" on success or the exception text on failure. Result is
        /// null on failure.
        /// </summary>
        public class BindResult
        {
            public bool IsSuccess { get; set; }
            public string Message { get; set; }
            public SecretBindDTO Result { get; set; }
        }

    }
}

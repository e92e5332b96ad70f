/*
 * Creates, extends and removes a binding between two phone numbers and a virtual number by posting
 * JSON to an HTTPS service. Bind, UnBind and DelayBind each follow the same steps. They build a
 * body that carries appId, take the current Unix seconds, sign them with Md5Encrypt32Upper
 * together with the password, put both into an EOPAUTH Authorization header and post with
 * WebClient. Bind returns the virtual number and a bindId, and that bindId is what DelayBind and
 * UnBind take later. Failures inside the request are logged and turned into a failed result.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garletix.Common;
using WxPayAPI;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using Garletix.Common;
using System.Linq;
namespace Garletix.Common.Cyvaria
{
  public class VirtualMobile
{
        private const string appId = "YOUR_APP_ID";

        private const string platformid = "YOUR_PLATFORM_ID";

        private const string password = "YOUR_PASSWORD";

        /// <summary>
        /// Hashes the input's bytes in Encoding.Default and writes each byte as two hex characters,
        /// then uppercases the whole string, giving 32 uppercase hex characters. Null or empty
        /// input returns an empty string instead of a hash.
        /// </summary>
        private string Md5Encrypt32Upper(string input)
        {
            if (string.IsNullOrEmpty(input))return string.Empty;
            return (from x in MD5.Create().ComputeHash(Encoding.Default.GetBytes(input))
            select x.ToString("x2")).Aggregate(new StringBuilder(), (sb, x) => sb.Append(x)).ToString().ToUpper();
        }

        /// <summary>
        /// 绑定
        /// </summary>
        /// <returns></returns>
        public Result Bind(string telA, string telB, int areaCode, int expirationSecond, string userData = "")
        {
            // Adds the 86 country prefix unless it is already there, so "13800000000" becomes
            // "8613800000000". This runs outside the try, so a null telA or telB throws to the
            // caller instead of giving a failed Result.
            telA = telA.StartsWith("86") == false ? "86" + telA : telA;
            telB = telB.StartsWith("86") == false ? "86" + telB : telB;
            // requestId is local time down to six fractional-second digits, a 20-digit string, so
            // two calls in the same tick would share it. axbType is always sent as "1".
            var body = new
            {
                appId = appId,
                telA = telA,
                telB = telB,
                requestId = DateTime.Now.ToString("yyyyMMddHHmmssffffff"),
                areaCode = areaCode,
                expirationSecond = expirationSecond,
                axbType = "1",
                userData = userData
            };
            // Seconds since the Unix epoch, truncated by the cast. The same value goes into both
            // the signature and the header, so the two agree.
            long unixTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

            // The signature is the uppercase MD5 of the timestamp digits followed by the password.
            // With timestamp 1700000000, the input hashed is "1700000000" plus the password.
            string signature = Md5Encrypt32Upper(unixTimestamp.ToString() + password);
            string header = string.Format("EOPAUTH platformid=\"{0}\",timestamp=\"{1}\",signature=\"{2}\"", platformid, unixTimestamp, signature);

            // ServicePointManager.SecurityProtocol is process-wide, so this setting also applies
            // to other connections the process opens later.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (var webClient = new WebClient())
            {
                var jsonBody = JsonConvert.SerializeObject(body);

                byte[] posD = Encoding.UTF8.GetBytes(jsonBody);
                // UploadData with no method argument sends a POST, carrying the serialized body as
                // raw UTF-8 bytes.
                webClient.Headers["Authorization"] = header;

                byte[] responseData = null;

                try
                {
                    // A non-success HTTP status makes UploadData throw a WebException, and the
                    // catch below then logs the server's response body.
                    responseData = webClient.UploadData("https://axb.example:8143/YOUR_APP_ID/mid/axb/binding", posD);
                    var result = Encoding.UTF8.GetString(responseData);

                    Log.Debug("绑定虚拟号结果", result);
                    var response = JsonConvert.DeserializeObject<ResponseResult>(result);
                    // "0000" is the one code treated as success. Any other code gives isSuccess
                    // false without phone or bindId.
                    if (response.code == "0000")
                    {
                        var x_Telephone = response.x_no;
                        // Removes the 86 prefix from the returned virtual number, the reverse of
                        // the step above, so "8617000000000" becomes "17000000000". A null x_no
                        // throws here, and the general catch turns that into a failed Result.
                        x_Telephone = x_Telephone.StartsWith("86") ? x_Telephone.Substring(2, x_Telephone.Length - 2) : x_Telephone;
                        return new Result() { phone = x_Telephone, bindId = response.bindId, isSuccess = true };
                    }
                    else
                    {
                        return new Result() { isSuccess = false };
                    }
                }
                catch (WebException wex)
                {
                    // A null Response means no HTTP reply arrived, for example on a connect
                    // failure or timeout, so only the message can be logged.
                    if (wex.Response == null)
                    {
                        Log.Error("绑定虚拟号异常", wex.Message);
                        return new Result() { isSuccess = false };
                    }
                    // Reads the error body only for the log and then falls through to the failed
                    // Result below.
                    using (var response = (HttpWebResponse)wex.Response)
                    {
                        var content = new StreamReader(response.GetResponseStream()).ReadToEnd();
                        Log.Error("绑定虚拟号异常", $"code:{response.StatusCode} data: " + content);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("绑定虚拟号异常", ex.Message + "\r\n" + ex.StackTrace);
                }
                // Reached after either catch. phone and bindId are empty strings, not null.
                return new Result() { phone = string.Empty, bindId = string.Empty, isSuccess = false };
            }
        }
        /// <summary>
        /// 解绑
        /// </summary>
        /// <returns></returns>
        public void UnBind(string bindId)
        {
            // The caller gets no outcome from this method. The reply's code is not inspected, and
            // errors are only logged.
            var body = new
            {
                appId = appId,
                bindId = bindId
            };
            long unixTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

            string signature = Md5Encrypt32Upper(unixTimestamp.ToString() + password);
            string header = string.Format("EOPAUTH platformid=\"{0}\",timestamp=\"{1}\",signature=\"{2}\"", platformid, unixTimestamp, signature);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (var webClient = new WebClient())
            {
                var jsonBody = JsonConvert.SerializeObject(body);
                byte[] posD = Encoding.UTF8.GetBytes(jsonBody);
                webClient.Headers["Authorization"] = header;

                try
                {
                    byte[] responseData = webClient.UploadData("https://axb.example:8143/YOUR_APP_ID/mid/axb/unbinding", posD);
                    var response = JsonConvert.DeserializeObject<ResponseResult>(Encoding.UTF8.GetString(responseData));
                }
                catch (WebException wex)
                {
                    // Without a reply there is no body to read, so the method logs and returns.
                    if (wex.Response == null)
                    {
                        Log.Error("解绑虚拟号异常", wex.Message);
                        return;
                    }
                    using (var response = (HttpWebResponse)wex.Response)
                    {
                        var content = new StreamReader(response.GetResponseStream()).ReadToEnd();
                        Log.Error("解绑虚拟号异常", $"code:{response.StatusCode} data: " + content);
                    }
                }
                catch (Exception ex)
                {

                    Log.Error("解绑虚拟号异常", ex.Message + "\r\n" + ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// 绑定关系延期
        /// </summary>
        /// <param name="bindId">
        /// 名称               类型  必选 描述
        /// appId               string 是  统一分配给平台方的appId（参照3绑定关系授权章节） 
        /// bindId              string 是  调用绑定接口生成的超短制号码，用于AXB绑定。3-128位字符无任何转义格式的字符串 
        /// </param>
        /// <param name="deltaSecond">1-999999 是 </param>
        /// <returns></returns>
        public bool DelayBind(string bindId, int deltaSecond)
        {
            // deltaSecond is the number of seconds to extend by, in the 1–999999 range its doc
            // gives.
            var body = new
            {
                appId = appId,
                bindId = bindId,
                deltaSecond = deltaSecond
            };
            long unixTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

            string signature = Md5Encrypt32Upper(unixTimestamp.ToString() + password);
            string header = string.Format("EOPAUTH platformid=\"{0}\",timestamp=\"{1}\",signature=\"{2}\"", platformid, unixTimestamp, signature);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            using (var webClient = new WebClient())
            {
                var jsonBody = JsonConvert.SerializeObject(body);
                byte[] posD = Encoding.UTF8.GetBytes(jsonBody);
                webClient.Headers["Authorization"] = header;

                try
                {
                    byte[] responseData = webClient.UploadData("https://axb.example:8143/YOUR_APP_ID/mid/axb/delay", posD);
                    var resString = Encoding.UTF8.GetString(responseData);
                    var response = JsonConvert.DeserializeObject<ResponseResult>(resString);
                    // A reply with any code other than "0000" logs the raw response at debug level
                    // and returns false.
                    if (response.code != "0000")
                    {
                        Log.Debug("虚拟号延期失败", "bindid:" + bindId + ",res:" + resString);
                        return false;
                    }
                    else
                    {
                        Log.Debug("虚拟号延期成功", "bindid:" + bindId + ",res:" + resString);
                    }
                }
                catch (WebException wex)
                {

                    if (wex.Response == null)
                    {
                        Log.Error("虚拟号延期异常", wex.Message);
                    }
                    else
                    {
                        using (var response = (HttpWebResponse)wex.Response)
                        {
                            var content = new StreamReader(response.GetResponseStream()).ReadToEnd();
                            Log.Error("虚拟号延期异常", $"code:{response.StatusCode} data: " + content);
                        }
                    }
                    // Every WebException returns false, whether or not a response body was
                    // available.
                    return false;
                }
                catch (Exception ex)
                {
                    Log.Error("虚拟号延期异常", ex.Message + "\r\n" + ex.StackTrace);
                    return false;
                }
                // Reached only when the service returned code "0000".
                return true;
            }
        }

        /// <summary>
        /// Matches the JSON reply by property name. x_no and bindId are read only by Bind.
        /// </summary>
        public class ResponseResult
        {
            public string code { get; set; }

            public string message { get; set; }

            public string x_no { get; set; }

            public string bindId { get; set; }
        }
        /// <summary>
        /// Returned by Bind. phone holds the virtual number without the 86 prefix, and bindId is
        /// the key that UnBind and DelayBind take.
        /// </summary>
        public class Result
        {
            public string phone { get; set; }

            public string bindId { get; set; }

            public bool isSuccess { get; set; }
        }


    }
}

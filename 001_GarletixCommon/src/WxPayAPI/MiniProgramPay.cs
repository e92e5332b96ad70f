/*
 * Calls WeChat's servers on behalf of a mini program page, keeping per-user state on the instance
 * between calls. A login code is exchanged for openid and session_key, which are stored on the
 * instance. GetUnifiedOrderResult then places a JSAPI order for that openid and keeps the reply.
 * GetJsApiParameters signs payment parameters from that kept reply, so the three steps must run in
 * that order on the same instance. The remaining methods each fetch a new access token per call
 * and use it to get a phone number, a mini program code image or a scheme link. The Page passed in
 * supplies host, path and query for the redirect and address URLs.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Security;
using System.Web.UI;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Web;
using System.Net;
using Garletix.Common;

namespace WxPayAPI
{
    /// <summary>
    /// 小程序登录、统一下单、支付参数及小程序码等接口的封装
    /// </summary>
    public class MiniProgramPay
    {
        //页面上下文，在使用构造函数示例化类对象时传入
        private Page page { get; set; }

        /// <summary>
        /// Payer id, set by either code-exchange method and sent as the order's openid by
        /// GetUnifiedOrderResult; it stays null until an exchange succeeds.
        /// </summary>
        public string openid { get; set; }
        /// <summary>
        /// Set from the same jscode2session reply as openid; GetEditAddressParameters also signs it
        /// under the name accesstoken.
        /// </summary>
        public string session_key { get; set; }
        /// <summary>
        /// Last unified order reply that had an appid and a non-empty prepay_id; GetJsApiParameters
        /// dereferences it, so it must be set by a successful GetUnifiedOrderResult first.
        /// </summary>
        public WxPayData unifiedOrderResult { get; set; }

        /// <summary>
        /// Only the redirect branch of the GetOpenidAndAccessToken methods and
        /// GetEditAddressParameters read the page, so other calls work with whatever page is
        /// passed.
        /// </summary>
        public MiniProgramPay(Page page)
        {
            this.page = page;
        }

        /**
        * 
        * 通过跳转获取openid和access_token的url地址
        * @return 
        */
        public void GetOpenidAndAccessToken(string appid, string appsecret, string code)
        {
            // With a code, the exchange happens at once; with none, the browser is sent to the
            // authorize endpoint, which returns to this host and path carrying a code for the next
            // request.
            if (!string.IsNullOrEmpty(code))
            {
                Log.Debug(this.GetType().ToString(), "Get code : " + code);
                GetOpenidAndAccessTokenFromCode(code, appid, appsecret);
            }
            else
            {
                //构造网页授权获取code的URL
                string host = page.Request.Url.Host;
                string path = page.Request.Path;
                // The return address is forced to https and keeps only the path, so the current
                // query string is not carried back; it is URL-encoded because it travels as a
                // value inside another query.
                string redirect_uri = HttpUtility.UrlEncode("https://" + host + path);
                WxPayData data = new WxPayData();
                data.SetValue("appid", appid);
                data.SetValue("redirect_uri", redirect_uri);
                data.SetValue("response_type", "code");
                data.SetValue("scope", "snsapi_base");
                // State carries the request's "no" query value with the fragment appended; if "no"
                // is absent, concatenation with null gives just "#wechat_redirect".
                data.SetValue("state", page.Request.QueryString["no"] + "#wechat_redirect");
                string url = "https://open.weixin.qq.com/connect/oauth2/authorize?" + data.ToUrl();
                Log.Debug(this.GetType().ToString(), "Will Redirect to URL : " + url);
                // On this branch openid and session_key are not set during this request; they are
                // filled only when a later request arrives with the code.
                try
                {
                    //触发微信返回code码         
                    page.Response.Redirect(url);//Redirect函数会抛出ThreadAbortException异常，不用处理这个异常
                }
                catch (System.Threading.ThreadAbortException)
                {
                }
            }
        }

        /// <summary>
        /// Same flow as GetOpenidAndAccessToken, except that a present code is exchanged through
        /// GetOpenidAndAccessTokenFromCode2, which posts the values instead of putting them in the
        /// query.
        /// </summary>
        public void GetOpenidAndAccessToken2(string appid, string appsecret, string code)
        {
            if (!string.IsNullOrEmpty(code))
            {
                Log.Debug(this.GetType().ToString(), "Get code : " + code);
                GetOpenidAndAccessTokenFromCode2(code, appid, appsecret);
            }
            else
            {
                //构造网页授权获取code的URL
                string host = page.Request.Url.Host;
                string path = page.Request.Path;
                string redirect_uri = HttpUtility.UrlEncode("https://" + host + path);
                WxPayData data = new WxPayData();
                data.SetValue("appid", appid);
                data.SetValue("redirect_uri", redirect_uri);
                data.SetValue("response_type", "code");
                data.SetValue("scope", "snsapi_base");
                data.SetValue("state", page.Request.QueryString["no"] + "#wechat_redirect");
                string url = "https://open.weixin.qq.com/connect/oauth2/authorize?" + data.ToUrl();
                Log.Debug(this.GetType().ToString(), "Will Redirect to URL : " + url);
                try
                {
                    //触发微信返回code码         
                    page.Response.Redirect(url);//Redirect函数会抛出ThreadAbortException异常，不用处理这个异常
                }
                catch (System.Threading.ThreadAbortException)
                {
                }
            }
        }

        /**
        * 
        * 通过code获取session_key和openid
        * @return string 
        */
        public void GetOpenidAndAccessTokenFromCode(string code, string appid, string appsecret)
        {
            // The four values form the jscode2session query, the JSON reply is parsed with
            // LitJson, and any failure, whether network, parsing or field lookup, is logged and
            // rethrown as WxPayException carrying the full exception text.
            try
            {
                //构造获取openid及session_key的url
                WxPayData data = new WxPayData();
                data.SetValue("appid", appid);
                data.SetValue("secret", appsecret);
                data.SetValue("js_code", code);
                data.SetValue("grant_type", "authorization_code");
                string url = "https://api.weixin.qq.com/sns/jscode2session?" + data.ToUrl();

                //请求url以获取数据
                string result = HttpService.Get(url);

                Log.Debug(this.GetType().ToString(), "GetOpenidAndAccessTokenFromCode ip:" + DTRequest.GetIP());
                //保存session_key
                JsonData jd = JsonMapper.ToObject(result);
                // session_key is stored before openid is read, so if the openid lookup fails, this
                // reply's session_key is already on the instance while openid keeps its earlier
                // value.
                session_key = (string)jd["session_key"];

                //获取用户openid
                openid = (string)jd["openid"];

                Log.Debug(this.GetType().ToString(), "Get openid : " + openid);
            }
            catch (Exception ex)
            {
                Log.Error(this.GetType().ToString(), ex.ToString());
                throw new WxPayException(ex.ToString());
            }
        }

        /// <summary>
        /// Sends the same four values, serialised as XML, in a POST body through HttpService.Post,
        /// and parses the reply as JSON exactly like the GET variant.
        /// </summary>
        public void GetOpenidAndAccessTokenFromCode2(string code, string appid, string appsecret)
        {
            try
            {
                //构造获取openid及session_key的请求数据
                WxPayData data = new WxPayData();
                data.SetValue("appid", appid);
                data.SetValue("secret", appsecret);
                data.SetValue("js_code", code);
                data.SetValue("grant_type", "authorization_code");

                //请求url以获取数据
                string result = HttpService.Post(data.ToXml(), "https://api.weixin.qq.com/sns/jscode2session", false, null, null, 6);

                Log.Debug(this.GetType().ToString(), "GetOpenidAndAccessTokenFromCode ip:" + DTRequest.GetIP());
                //保存session_key
                JsonData jd = JsonMapper.ToObject(result);
                // Same ordering as the GET variant: session_key is assigned before the openid read
                // can fail.
                session_key = (string)jd["session_key"];

                //获取用户openid
                openid = (string)jd["openid"];

                Log.Debug(this.GetType().ToString(), "Get openid : " + openid);
            }
            catch (Exception ex)
            {
                Log.Error(this.GetType().ToString(), ex.ToString());
                throw new WxPayException(ex.ToString());
            }
        }

        /**
        * 调用统一下单，获得下单结果
        * @return 统一下单结果
        * @失败时抛异常WxPayException
        */
        public WxPayData GetUnifiedOrderResult(string payNo, decimal amount, string notifyUrl, string body, string attach,
            string spbill_Create_IP, string appId, string mchId, string key)
        {
            // The lock object is static, so unified orders from every instance in the process run
            // one at a time; each call still uses its own instance's openid.
            lock (lockPayOrderObject)
            {
                //统一下单
                int iMonye = Convert.ToInt32(Math.Round(amount * 100, 0));
                WxPayData data = new WxPayData();
                data.SetValue("body", body);
                data.SetValue("attach", attach);
                data.SetValue("out_trade_no", payNo);
                data.SetValue("total_fee", iMonye);
                // Both times use server local time, and the order closes ten minutes after it
                // starts: a start of 12:00:00 gives an expiry of 12:10:00.
                data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
                data.SetValue("time_expire", DateTime.Now.AddMinutes(10).ToString("yyyyMMddHHmmss"));
                data.SetValue("goods_tag", "J");
                data.SetValue("trade_type", "JSAPI");
                // Precondition: a code exchange must have set openid on this instance before this
                // call.
                data.SetValue("openid", openid);

                // A fresh config per call lets each order use its own merchant, key, notify URL
                // and client IP rather than shared settings.
                WxPayConfig config = new WxPayConfig();
                config.AppId = appId;
                config.MchId = mchId;
                config.Key = key;
                config.NotifyUrl = notifyUrl;
                config.Spbill_Create_IP = spbill_Create_IP;

                WxPayData result = WxPayApi.UnifiedOrder(data, config);//调用统一下单接口
                // A reply with no appid, or with a missing or empty prepay_id, throws here;
                // unifiedOrderResult then keeps its earlier value.
                if (!result.IsSet("appid") || !result.IsSet("prepay_id") || result.GetValue("prepay_id").ToString() == "")
                {
                    Log.Error(this.GetType().ToString(), "UnifiedOrder response error!");
                    throw new WxPayException("UnifiedOrder response error!");
                }
                unifiedOrderResult = result;
                return result;
            }
        }
        /// <summary>
        /// Shared by all instances, since it is static.
        /// </summary>
        private static Object lockPayOrderObject = new Object();

        /**
        *  
        * 从统一下单结果中获取调起支付所需的参数
        * @return 调起支付时所需的参数集合
        * @失败时抛异常WxPayException
        */
        public SortedDictionary<string, object> GetJsApiParameters(string key)
        {
            // Builds the parameters the mini program passes to its payment call, signed with the
            // merchant key.
            Log.Debug(this.GetType().ToString(), "JsApiPay::GetJsApiParam is processing...");

            WxPayData jsApiParam = new WxPayData();
            jsApiParam.SetValue("appId", unifiedOrderResult.GetValue("appid"));
            // Timestamp and nonce are new on each call, so two calls for the same order give
            // different paySign values.
            jsApiParam.SetValue("timeStamp", WxPayApi.GenerateTimeStamp());
            jsApiParam.SetValue("nonceStr", WxPayApi.GenerateNonceStr());
            // The null-conditional makes a missing prepay_id yield the bare text "prepay_id=";
            // replies accepted by GetUnifiedOrderResult already have a non-empty one.
            jsApiParam.SetValue("package", "prepay_id=" + unifiedOrderResult.GetValue("prepay_id")?.ToString());
            jsApiParam.SetValue("signType", "MD5");
            // paySign is computed and set last, so MakeSign covers the five values set above it
            // but not itself.
            jsApiParam.SetValue("paySign", jsApiParam.MakeSign(key));
            string parameters = jsApiParam.ToJson();

            Log.Debug(this.GetType().ToString(), "Get jsApiParam : " + parameters);
            // The JSON string is only logged; the caller receives the WxPayData's own dictionary,
            // which includes paySign.
            return jsApiParam.m_values;
        }

        /**
        * 
        * 获取收货地址js函数入口参数
        * @return 收货地址参数
        */
        public string GetEditAddressParameters(string appid)
        {
            // Signs the address-picker call: a query of appid, url, timestamp, noncestr and
            // accesstoken is hashed with SHA1, and the hash is returned as JSON along with the
            // same timestamp and nonce.
            string parameter = "";

            try
            {
                string host = page.Request.Url.Host;
                string path = page.Request.Path;
                string queryString = page.Request.Url.Query;
                // Unlike the redirect address built in GetOpenidAndAccessToken, this URL uses http
                // and keeps the query string, so the signed url is the full current request
                // address.
                string url = "http://" + host + path + queryString;
                WxPayData data = new WxPayData();
                data.SetValue("appid", appid);
                data.SetValue("url", url);
                data.SetValue("timestamp", WxPayApi.GenerateTimeStamp());
                data.SetValue("noncestr", WxPayApi.GenerateNonceStr());
                // Uses session_key as the token value, so a code exchange must have run first on
                // this instance.
                data.SetValue("accesstoken", session_key);

                string param = data.ToUrl();

                Log.Debug(this.GetType().ToString(), "SHA1 encrypt param : " + param);

                //SHA1加密
                string addrSign = FormsAuthentication.HashPasswordForStoringInConfigFile(param, "SHA1");

                Log.Debug(this.GetType().ToString(), "SHA1 encrypt result : " + addrSign);

                //获取收货地址js函数入口参数
                WxPayData afterData = new WxPayData();
                afterData.SetValue("appId", appid);
                afterData.SetValue("scope", "jsapi_address");
                afterData.SetValue("signType", "sha1");
                afterData.SetValue("addrSign", addrSign);
                // Timestamp and nonce are read back from data rather than generated again, so the
                // returned values match the ones that were hashed.
                afterData.SetValue("timeStamp", data.GetValue("timestamp"));
                afterData.SetValue("nonceStr", data.GetValue("noncestr"));

                //转为json格式
                parameter = afterData.ToJson();
                Log.Debug(this.GetType().ToString(), "Get EditAddressParam : " + parameter);
            }
            catch (Exception ex)
            {
                Log.Error(this.GetType().ToString(), ex.ToString());
                // Any failure, including a null page, is logged and rethrown as WxPayException.
                throw new WxPayException(ex.ToString());
            }

            // The empty initial value is never returned, because every failure throws first.
            return parameter;
        }

        /// <summary>
        /// Requests a client_credential token with a GET and returns the access_token field as
        /// text; nothing is cached, so every method below that calls it makes a new token request.
        /// </summary>
        public static string GetAccessToken(string appid, string appsecret)
        {
            //构造获取access_token的url
            string url = "https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid=" + appid + "&secret=" + appsecret;

            //请求url以获取数据
            string result = HttpService.Get(url);
            JsonData jd = JsonMapper.ToObject(result);
            return jd["access_token"].ToString();
        }

        /// <summary>
        /// 获取电话号码
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public string GetPhonenumber(string appid, string appsecret, string code)
        {
            // Gets a new token, posts {"code": code} as JSON, and returns
            // phone_info.purePhoneNumber from the reply.
            string access_token = GetAccessToken(appid, appsecret);

            string url = "https://api.weixin.qq.com/wxa/business/getuserphonenumber?access_token=" + access_token;
            // The body is built by concatenation, so code is inserted into the JSON as given,
            // without escaping.
            string postdata = "{\"code\":\"" + code + "\"}";
            string result = HttpService.PostJSON(postdata, url, 10);
            JsonData jd = JsonMapper.ToObject(result);
            return jd["phone_info"]["purePhoneNumber"].ToString();
        }

        /// <summary>
        /// 显示二维码
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <returns></returns>
        public string showQrcode(string appid, string appsecret)
        {
            // Requests a code image for scene "0" at width 260 and returns the response body as
            // Base64 text; an empty token instead returns a JSON error string, so callers can
            // receive either form.
            HttpWebRequest wfr = null;
            try
            {
                List<byte> byteSource = new List<byte>();
                // Stays 0, so every code from this method carries the same scene value.
                int shopid = 0;
                //获取access_token
                string access_token = GetAccessToken(appid, appsecret);
                if (access_token == "")
                    return "{\"errcode\":1,\"errmsg\":\"缺少access_token\"}";

                string url = "https://api.weixin.qq.com/wxa/getwxacodeunlimit?access_token=" + access_token;
                //post请求
                wfr = WebRequest.Create(url) as HttpWebRequest;
                wfr.Method = "POST";
                wfr.ContentType = "application/json;charset=UTF-8";

                string postdata = "{\"scene\":\"" + shopid.ToString() + "\",\"page\":\"pages/index/index\",\"width\":\"260\"}";
                byte[] contents = System.Text.Encoding.UTF8.GetBytes(postdata);
                wfr.ContentLength = contents.Length;
                using (Stream stream = wfr.GetRequestStream())
                {
                    stream.Write(contents, 0, contents.Length);
                }

                //接收返回的图片        
                using (HttpWebResponse response = (HttpWebResponse)wfr.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        // Reads one byte at a time until ReadByte returns -1, and encodes whatever
                        // body arrives, whatever its content.
                        int chuckByte = stream.ReadByte();
                        //循环读取所有图片数据
                        while (chuckByte != -1)
                        {
                            //每次读取一个字节，挨着的放在list中
                            byteSource.Add((byte)(chuckByte));
                            chuckByte = stream.ReadByte();
                        }

                        byte[] byteArray = byteSource.ToArray();
                        //将图片转为Base64字符串
                        String imageBase64Data = Convert.ToBase64String(byteArray);
                        return imageBase64Data;

                    }
                }
            }
            finally
            {
                // The request is aborted on every exit, whether returning or throwing.
                if (wfr != null)
                {
                    wfr.Abort();
                }
            }
        }

        /// <summary>
        /// 显示二维码图片
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <returns></returns>
        public System.Drawing.Image showHbQrImage(string appid, string appsecret, string bid, bool isDev = false)
        {
            // Requests a code image with bid as the scene at width 160; isDev adds env_version
            // "trial" to the request. The result is decoded into a System.Drawing.Image.
            HttpWebRequest wfr = null;
            try
            {
                //获取access_token
                string access_token = GetAccessToken(appid, appsecret);
                // An empty token returns null rather than throwing, so callers must check for
                // null.
                if (access_token == "")
                    return null;

                string url = "https://api.weixin.qq.com/wxa/getwxacodeunlimit?access_token=" + access_token;
                //post请求
                wfr = WebRequest.Create(url) as HttpWebRequest;
                wfr.Method = "POST";
                wfr.ContentType = "application/json;charset=UTF-8";

                string postdata = "";
                if (isDev)
                {
                    postdata = "{\"scene\":\"" + bid.ToString() + "\",\"page\":\"pages/index/index\",\"width\":\"160\",\"env_version\":\"trial\"}";
                }
                else
                {
                    postdata = "{\"scene\":\"" + bid.ToString() + "\",\"page\":\"pages/index/index\",\"width\":\"160\"}";
                }
                byte[] contents = System.Text.Encoding.UTF8.GetBytes(postdata);
                wfr.ContentLength = contents.Length;
                using (Stream stream = wfr.GetRequestStream())
                {
                    stream.Write(contents, 0, contents.Length);
                }

                //接收返回的图片        
                using (HttpWebResponse response = (HttpWebResponse)wfr.GetResponse())
                {
                    Stream stream = response.GetResponseStream();
                    //将图片转化为控制的Image
                    MemoryStream ms = new MemoryStream();
                    stream.CopyTo(ms);
                    // CopyTo leaves the MemoryStream at its end, so it is rewound before decoding;
                    // the stream is not disposed because Image.FromStream needs it open for the
                    // image's lifetime.
                    ms.Position = 0;
                    return System.Drawing.Image.FromStream(ms);
                }
            }
            finally
            {
                if (wfr != null)
                {
                    wfr.Abort();
                }
            }
        }


        /// <summary>
        /// Same as the overload above, but the width comes from size: size 430 sends "width":"430".
        /// </summary>
        public System.Drawing.Image showHbQrImage(string appid, string appsecret, string bid, int size, bool isDev = false)
        {
            HttpWebRequest wfr = null;
            try
            {
                //获取access_token
                string access_token = GetAccessToken(appid, appsecret);
                if (access_token == "")
                    return null;

                string url = "https://api.weixin.qq.com/wxa/getwxacodeunlimit?access_token=" + access_token;
                //post请求
                wfr = WebRequest.Create(url) as HttpWebRequest;
                wfr.Method = "POST";
                wfr.ContentType = "application/json;charset=UTF-8";
                string postdata = "";
                if (isDev)
                {
                    postdata = "{\"scene\":\"" + bid.ToString() + "\",\"page\":\"pages/index/index\",\"width\":\"" + size.ToString() + "\",\"env_version\":\"trial\"}";
                }
                else
                {
                    postdata = "{\"scene\":\"" + bid.ToString() + "\",\"page\":\"pages/index/index\",\"width\":\"" + size.ToString() + "\"}";
                }
                byte[] contents = System.Text.Encoding.UTF8.GetBytes(postdata);
                wfr.ContentLength = contents.Length;
                using (Stream stream = wfr.GetRequestStream())
                {
                    stream.Write(contents, 0, contents.Length);
                }

                //接收返回的图片        
                using (HttpWebResponse response = (HttpWebResponse)wfr.GetResponse())
                {
                    Stream stream = response.GetResponseStream();
                    //将图片转化为控制的Image
                    MemoryStream ms = new MemoryStream();
                    stream.CopyTo(ms);
                    ms.Position = 0;
                    return System.Drawing.Image.FromStream(ms);
                }
            }
            finally
            {
                if (wfr != null)
                {
                    wfr.Abort();
                }
            }
        }

        /// <summary>
        /// Same request as showHbQrImage with isDev false, but with a fixed width of 660.
        /// </summary>
        public System.Drawing.Image showHbQrImage2(string appid, string appsecret, string bid)
        {
            HttpWebRequest wfr = null;
            try
            {
                //获取access_token
                string access_token = GetAccessToken(appid, appsecret);
                if (access_token == "")
                    return null;

                string url = "https://api.weixin.qq.com/wxa/getwxacodeunlimit?access_token=" + access_token;
                //post请求
                wfr = WebRequest.Create(url) as HttpWebRequest;
                wfr.Method = "POST";
                wfr.ContentType = "application/json;charset=UTF-8";

                string postdata = "{\"scene\":\"" + bid.ToString() + "\",\"page\":\"pages/index/index\",\"width\":\"660\"}";
                byte[] contents = System.Text.Encoding.UTF8.GetBytes(postdata);
                wfr.ContentLength = contents.Length;
                using (Stream stream = wfr.GetRequestStream())
                {
                    stream.Write(contents, 0, contents.Length);
                }

                //接收返回的图片        
                using (HttpWebResponse response = (HttpWebResponse)wfr.GetResponse())
                {
                    Stream stream = response.GetResponseStream();
                    //将图片转化为控制的Image
                    MemoryStream ms = new MemoryStream();
                    stream.CopyTo(ms);
                    ms.Position = 0;
                    return System.Drawing.Image.FromStream(ms);
                }
            }
            finally
            {
                if (wfr != null)
                {
                    wfr.Abort();
                }
            }
        }
        /// <summary>
        /// Same as showHbQrImage2 but with width 260.
        /// </summary>
        public System.Drawing.Image showQrImage(string appid, string appsecret, string bid)
        {
            HttpWebRequest wfr = null;
            try
            {
                //获取access_token
                string access_token = GetAccessToken(appid, appsecret);
                if (access_token == "")
                    return null;

                string url = "https://api.weixin.qq.com/wxa/getwxacodeunlimit?access_token=" + access_token;
                //post请求
                wfr = WebRequest.Create(url) as HttpWebRequest;
                wfr.Method = "POST";
                wfr.ContentType = "application/json;charset=UTF-8";

                string postdata = "{\"scene\":\"" + bid.ToString() + "\",\"page\":\"pages/index/index\",\"width\":\"260\"}";
                byte[] contents = System.Text.Encoding.UTF8.GetBytes(postdata);
                wfr.ContentLength = contents.Length;
                using (Stream stream = wfr.GetRequestStream())
                {
                    stream.Write(contents, 0, contents.Length);
                }

                //接收返回的图片        
                using (HttpWebResponse response = (HttpWebResponse)wfr.GetResponse())
                {
                    Stream stream = response.GetResponseStream();
                    //将图片转化为控制的Image
                    MemoryStream ms = new MemoryStream();
                    stream.CopyTo(ms);
                    ms.Position = 0;
                    return System.Drawing.Image.FromStream(ms);
                }
            }
            finally
            {
                if (wfr != null)
                {
                    wfr.Abort();
                }
            }
        }

        /// <summary>
        /// Calls generatescheme and returns the openlink field from the JSON reply; an empty token
        /// returns null.
        /// </summary>
        public string showOpenlink(string appid, string appsecret, string path)
        {
            HttpWebRequest wfr = null;
            try
            {
                //获取access_token
                string access_token = GetAccessToken(appid, appsecret);
                if (access_token == "")
                    return null;

                string url = "https://api.weixin.qq.com/wxa/generatescheme?access_token=" + access_token;
                // The path goes into the URL query, not the body, and no request body is written
                // for this POST.
                if (!string.IsNullOrEmpty(path))
                {
                    url = url + "&path=" + path;
                }
                Log.Info("showOpenlink", "path=" + path);
                //post请求
                wfr = (HttpWebRequest)WebRequest.Create(url);
                wfr.Method = "POST";
                wfr.ContentType = "application/json;charset=UTF-8";

                HttpWebResponse rep = (HttpWebResponse)wfr.GetResponse();
                using (StreamReader reader = new StreamReader(rep.GetResponseStream(), Encoding.UTF8))
                {
                    var response = reader.ReadToEnd();
                    Log.Debug(this.GetType().ToString(), "showOpenlink response : " + response);

                    var res = JObject.Parse(response);
                    // JObject's indexer returns null for a missing key, so a reply without
                    // openlink throws NullReferenceException here.
                    string openlink = res["openlink"].ToString();
                    return openlink;
                }
            }
            finally
            {
                if (wfr != null)
                {
                    // The request is aborted after the link is read or when an exception leaves
                    // the method.
                    wfr.Abort();
                }
            }
        }
    }
}

/*
 * Runs Alipay H5 login and payment for an ASP.NET page. The redirect methods send the browser to
 * Alipay's authorization page, production or sandbox, with the current page as the callback. The
 * other methods exchange the auth code Alipay returns for a token, then for user info or a user
 * id, and build a wap-pay form or create a trade for a buyer id. Every API call builds a new
 * DefaultAopClient for the production gateway with the same app id, key pair and RSA2/JSON/UTF-8
 * settings. The redirect must run first, since the auth code only exists after Alipay calls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;
using WxPayAPI;


namespace Garletix.Common.AliPay.h5
{
    public class AliH5ApiPlay
    {
        //应用
        private const string userH5AppId = "YOUR_ALIPAY_APP_ID";
        private const string userH5PrivateKey = "YOUR_ALIPAY_APP_PRIVATE_KEY";
        private const string userH5PublicKey2 = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA7qGhzg0iZxgqDZPgEMQx0I/WYl/AvOivBbZjvJnM83zqRl5nhkiCNdukEwTjt0KisVkWbkRM0IbVLNhzjWPx+bTBsAglWghe2JYMyCJzRdCoTPCCOo+KK/AdVO2e6AlruWDAePFggL7ltKoibZP9t2JrePBOOwd0bFxyDP+BuztBJXQ2KVJZlgTtZAM1oZF6aEPWkhXlOQFLkf48fHJIrixsncMEcu/x2RAh0HOuNBxL1FS/uxuiebWM1Ylx7zV79kLlXTDD8Qm6DH4D70Q40W40/rBDajuVnPz/zwTFUd/1KkxmNYxBn4sKrkWRvhKZqIzhWRgc2MzcILsIhVCF0QIDAQAB";
        private const string userH5PublicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAqHZRZsMhThVhqsBwKo5WgIc+diXwC3yrqDmoNLkYPyiRODQwmNBbKYLBor4aIJ10Fg7gMGeDUeEt8KLlfF6aYFDfUscByxvL7UoWplIlzJ039f4TOSNmbo4WZzZbEssCdA9PAz7K47rHdffaUbtu8V7V/v9N576LDZOKvkOSp4LFp4fU5TzswEOP9+jL3otjFpYuhlt/rPmg4iP4wK1UFY43lwktGZ010gYktt0oX6nNYWefqQh5kxneLu/sPTtpEPBarmA5VLDES8Vg7lKpMNl6WYg5KBzL2js4A+Fe3Iq2g4F7moIszMlHZNopYrocsOwl0kuhniQvWUU4aLe89QIDAQAB";
        //这是开发沙箱的测试环境

        private const string developAppId = "YOUR_ALIPAY_SANDBOX_APP_ID";//开发环境appId
        private const string developServerUrl = "https://openapi.alipaydev.com/gateway.do";//开发环境网关地址信息
        private const string developPublicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAtkuJB4nZbOLVTuYQ8V3H0IC7lPcaw+nMGCn5CRcfEE1nQG0LHAuPIvsowVCvOBE/IFxbVzIjiXKVGz32AK+lyBJs0eRBd1J8M1N+fyJ5/r+rrPlcwiVJ3ODV0+8n9Nk+spq2pe9NlA/FwSYlTPDZxSZMd5lrhGYKFbw0HQcErUgvTltyIuv6MghQJNttIkb29h7VgResSNvxrQ7ZuoCQAFv+UZeL6RlqXsgMRMSjlAPpZDtCuIqAdJ9Gft5Ge6byQkXKCJ2fl0e8BE5sVYUshNxq+1N1GfwrkgEDdsAv8kSwsuGufsysMPIIH1MX8gavw0kMIygHDnFDHNpsMfIRMwIDAQAB";//开发环境公钥
        private const string developPrivateKey = "YOUR_ALIPAY_SANDBOX_PRIVATE_KEY";//开发环境私钥
        public static string auth_code { get; set; }
        /// <summary>
        /// The page whose Request builds the callback address and whose Response performs the
        /// redirect; only the two redirect methods read it.
        /// </summary>
        private Page page { get; set; }

        public AliH5ApiPlay(Page page)
        {
            this.page = page;
        }

        /// <summary>
        /// 获取支付宝用户信息
        /// </summary>
        /// <param name="authCode"></param>
        /// <returns></returns>
        public static Aop.Api.Response.AlipayUserUserinfoShareResponse AlipayUserInfoShare(string authCode)
        {
            // Two calls share one client: the code is exchanged for an access token, and that
            // token then authorizes the user-info request. Any exception is logged and turned into
            // a null return, so callers must check for null.
            try
            {
                var aop = new Aop.Api.DefaultAopClient("https://openapi.alipay.com/gateway.do", userH5AppId, userH5PrivateKey, "json", "1.0", "RSA2", userH5PublicKey, "utf-8", false);
                var request = new Aop.Api.Request.AlipaySystemOauthTokenRequest();
                request.GrantType = "authorization_code";
                request.Code = authCode;
                var response = aop.Execute(request);
                // Only the request is logged, not the token response.
                Log.Debug("AliAppApiPlay", "支付宝绑定用户获取token：" + request.ToJson(), "");

                var request2 = new Aop.Api.Request.AlipayUserUserinfoShareRequest();
                var response2 = aop.Execute(request2, response.AccessToken);
                Log.Debug("AliAppApiPlay", "支付宝绑定获取用户信息：" + request2.ToJson(), "");
                return response2;

            }
            catch (Exception e)
            {
                Log.Debug("AliAppApiPlay", "响应异常：" + e.Message, "");
                return null;
            }
        }

        /// <summary>
        /// 获取支付宝用户Token
        /// </summary>
        public void GetAlipayInfoBaseUrl()
        {
            string domain = page.Request.Url.Host;
            string path = page.Request.Path;
            string rawUrl = page.Request.Url.Query;
            string redirect_uri = HttpUtility.UrlEncode("http://" + domain + path);
            Dictionary<string, object> m_values = new Dictionary<string, object>();
            m_values.Add("app_id", userH5AppId);
            m_values.Add("scope", "auth_user,auth_base");
            m_values.Add("redirect_uri", redirect_uri);
            string param = ToUrl(m_values);
            string url = "https://openauth.alipay.com/oauth2/publicAppAuthorize.htm?" + param;
            Log.Debug(this.GetType().ToString(), "Will Redirect to URL : " + url, "");

            try
            {
                
                // Response.Redirect(url) ends the response by throwing ThreadAbortException; the
                // empty catch stops that from reaching the caller.
                page.Response.Redirect(url);
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
        }
        //URLEncoder编码指南
        private static string UrlEncode(string str)
        {
            // Encodes one character at a time and uppercases every multi-character result, so
            // escapes use uppercase hex: "/" becomes "%2F", "é" becomes "%C3%A9", while a space
            // stays "+".
            StringBuilder builder = new StringBuilder();

            foreach (char c in str)
            {
                if (HttpUtility.UrlEncode(c.ToString()).Length > 1)
                {
                    builder.Append(HttpUtility.UrlEncode(c.ToString()).ToUpper());
                }
                else
                {
                    builder.Append(HttpUtility.UrlEncode(c.ToString()));
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// 格式化参数，格式化成url参数格式 ，不带"?"
        /// </summary>
        /// <returns>url格式串</returns>
        public string ToUrl(Dictionary<string, object> m_values)
        {
            // Joins pairs as key=value with "&" in dictionary enumeration order, skipping a "sign"
            // key and empty-string values, without encoding anything. A null value is logged and
            // throws WxPayException. Example: {app_id:A, scope:"", redirect_uri:R} gives
            // "app_id=A&redirect_uri=R".
            string buff = "";
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                {
                    Log.Error(this.GetType().ToString(), "AliH5ApiPlay内部含有值为null的字段!");
                    throw new WxPayException("AliH5ApiPlay内部含有值为null的字段!");
                }

                if (pair.Key != "sign" && pair.Value.ToString() != "")
                {
                    buff += pair.Key + "=" + pair.Value + "&";
                }
            }
            // Each kept pair adds a trailing "&", so the last one is trimmed here; an all-skipped
            // dictionary yields "".
            buff = buff.Trim('&');
            return buff;
        }

        /// <summary>
        /// The same redirect as GetAlipayInfoBaseUrl, but with the sandbox app id and the sandbox
        /// authorization host.
        /// </summary>
        public void GetDevlopAlipayInfoBaseUrl()
        {
            string domain = page.Request.Url.Host;
            string path = page.Request.Path;
            string rawUrl = page.Request.Url.Query;
            string redirect_uri = HttpUtility.UrlEncode("http://" + domain + path);

            Dictionary<string, object> m_values = new Dictionary<string, object>();
            m_values.Add("app_id", developAppId);
            m_values.Add("scope", "auth_user,auth_base");
            m_values.Add("redirect_uri", redirect_uri);
            string param = ToUrl(m_values);
            string url = "https://openauth.alipaydev.com/oauth2/publicAppAuthorize.htm?" + param;
            Log.Debug(this.GetType().ToString(), "Will Redirect to URL : " + url, "");

            try
            {
                page.Response.Redirect(url);
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
        }



        /// <summary>
        /// 返回支付宝下单支付form HTML字符串
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="amount">元</param>
        /// <param name="notifyUrl"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public string GetApiParameters(string orderNo, decimal amount, string notifyUrl, string body, string returnUrl)
        {

            var aop = new Aop.Api.DefaultAopClient("https://openapi.alipay.com/gateway.do", userH5AppId, userH5PrivateKey, "json", "1.0", "RSA2", userH5PublicKey, "utf-8", false);
            var request = new Aop.Api.Request.AlipayTradeWapPayRequest();
            request.SetNotifyUrl(notifyUrl);
            request.SetReturnUrl(returnUrl);
            // The JSON is built by hand, so double quotes are removed from body and orderNo to
            // keep the string literals closed. body fills both body and subject, and the amount is
            // written unquoted, e.g. 12.50m gives "total_amount":12.50. The order times out after
            // 20 minutes.
            request.BizContent = "{\"body\":\"" + body.Replace("\"","") + "\","
                                 + "\"subject\":\"" + body.Replace("\"", "") + "\","
                                 + "\"out_trade_no\":\"" + orderNo.Replace("\"", "") + "\","
                                 + "\"timeout_express\":\"20m\","
                                 + "\"total_amount\":" + amount.ToString() + ","
                                 + "\"product_code\":\"QUICK_WAP_WAY\""
                                 + "}";
            // pageExecute builds the page content locally instead of calling the gateway; its Body
            // is returned unchanged.
            var response = aop.pageExecute(request);
            var html = response.Body;
            return html;
        }
        /// <summary>
        /// 获取支付宝用户ID
        /// </summary>
        /// <param name="auth_code"></param>
        public string GetAliPayUserId(string auth_code)
        {
            // Performs the same token exchange as AlipayUserInfoShare but has no catch, so
            // failures propagate to the caller. Only the UserId from the token response is
            // returned.
            var aop = new Aop.Api.DefaultAopClient("https://openapi.alipay.com/gateway.do", userH5AppId, userH5PrivateKey, "json", "1.0", "RSA2", userH5PublicKey, "utf-8", false);
            var request1 = new Aop.Api.Request.AlipaySystemOauthTokenRequest();
            request1.GrantType = "authorization_code";
            request1.Code = auth_code;

            var response = aop.Execute(request1);
            return response.UserId;
        }
        /// <summary>
        /// 创建订单
        /// </summary>
        public string GetApiParameters2(string orderNo, decimal amount, string notifyUrl, string body, string returnUrl, string buyer_id)
        {
            var aop = new Aop.Api.DefaultAopClient("https://openapi.alipay.com/gateway.do", userH5AppId, userH5PrivateKey, "json", "1.0", "RSA2", userH5PublicKey, "utf-8", false);

            var request2 = new Aop.Api.Request.AlipayTradeCreateRequest();
            request2.SetNotifyUrl(notifyUrl);
            // Json.NET serializes these values, so they are escaped properly, and the decimal
            // amount becomes a JSON number: 9.90m gives 9.90. Quote stripping still applies, which
            // keeps orderNo and subject identical to what GetApiParameters would send.
            var obj=new Dictionary<string,object>();
            obj.Add("out_trade_no",orderNo.Replace("\"",""));
            obj.Add("total_amount",amount);
            obj.Add("subject",body.Replace("\"",""));
            obj.Add("buyer_id", buyer_id);
            // A ten-minute timeout, unlike the twenty minutes used for wap pay.
            obj.Add("timeout_express","10m");
            request2.BizContent = JsonConvert.SerializeObject(obj);

            var response2 = aop.Execute(request2);
            // The raw response body is returned without checking whether the trade was created.
            return response2.Body;
        }
    }
}

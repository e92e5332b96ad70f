/*
 * Builds WeChat official-account settings for a web page. GetTokenConfig returns the appid with an
 * access token. GetH5Config returns the appid, nonce, timestamp and SHA-1 signature that a page
 * needs to configure the JS-SDK. GetUserInfo looks up one follower by openid. All three obtain the
 * token through GetAccess_token, and GetH5Config then passes that token to Getjsapi_ticket, which
 * keeps one ticket tied to the token it came from. Tokens and tickets written to the log go
 * through MaskSecret, which keeps only a short prefix.
 */
using LitJson;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using WxPayAPI;

namespace Garletix.Common.wechat.h5
{
    /// <summary>
    /// 获取微信公众号的JSAPI
    /// </summary>
    public class WxH5ConfigApi
    {
        /// <summary>
        /// These cached values are static, so every caller in the process shares them. The cache
        /// holds one appid at a time; a call with another appid fetches a new token, and a new
        /// token fetches a new ticket.
        /// </summary>
        static string tempaccess_token = "";         //access_token临时变量
        static string tempaccess_tokenAppid = "";
        static string tempjsapi_ticketToken = "";
        /// <summary>
        /// Both timestamps start a day (86400 s) in the past, which is beyond both the 7000 s and
        /// 7200 s limits, so the first call always fetches.
        /// </summary>
        static DateTime getaccess_tokenTime = DateTime.Now.AddDays(-1);  //上次获取access_token时间
        static string tempjsapi_ticket = "";         //jsapi_ticket临时变量
        static DateTime getjsapi_ticketTime = DateTime.Now.AddDays(-1);  //上次获取jsapi_ticket时间

        //请求类型
        private const string grant_type = "client_credential";


        /// <summary>
        /// 获取token
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetTokenConfig(string appid, string appsecret, string url)
        {
            Dictionary<string, string> output = new Dictionary<string, string>();
            try
            {
                // If appid or url is empty, nothing is fetched and an empty dictionary is
                // returned; url is used only in this check.
                if (!string.IsNullOrEmpty(appid) && !string.IsNullOrEmpty(url))
                {
                    // Goes through the shared cache, so repeated calls for the same appid within
                    // 7000 s reuse one token.
                    tempaccess_token = GetAccess_token(appid, appsecret);
                    Log.Debug("GetTokenConfig", "微信公众号生成的access_token：" + MaskSecret(tempaccess_token));

                    //拼装 
                    output.Add("appid", appid);
                    output.Add("wxtoken", tempaccess_token);
                    Log.Debug("GetTokenConfig", "微信公众号生成返回的config：appid=" + appid + ",wxtoken=" + MaskSecret(tempaccess_token));

                   
                }
            }
            catch (Exception ex)
            {
                Log.Error("GetTokenConfig", "GetH5Config获取错误:" + ex.Message);
                // throw ex rethrows from this point, so the stack trace the caller sees starts in
                // this method.
                throw ex;
            }
            return output;
        }





        public static Dictionary<string, string> GetH5Config(string appid, string appsecret, string url)
        {
            Dictionary<string, string> output = new Dictionary<string, string>();
            try
            {
                if (!string.IsNullOrEmpty(appid) && !string.IsNullOrEmpty(url))
                {
                    //获取js-sdk权限验证的临时票据
                    tempaccess_token = GetAccess_token(appid, appsecret);
                    Log.Debug("WxH5Config", "微信公众号生成的access_token：" + MaskSecret(tempaccess_token));
                    // If the token differs from the one the cached ticket came from, for example
                    // right after a token refresh, a new ticket is fetched here.
                    string jsapi_ticket = Getjsapi_ticket(tempaccess_token);
                    Log.Debug("WxH5Config", "微信公众号生成的jsapi_ticket：" + MaskSecret(jsapi_ticket));

                    //随机字符串
                    string noncestr = Utils.GetGuid();

                    //时间戳
                    string timestamp = WxPayApi.GenerateTimeStamp();

                    //签名
                    string signature = SHA1Sign("jsapi_ticket=" + jsapi_ticket + "&noncestr=" + noncestr + "&timestamp=" + timestamp + "&url=" + url);

                    //拼装 
                    output.Add("appid", appid);
                    // The signature was computed over jsapi_ticket=T&noncestr=N&timestamp=S&url=U,
                    // using the url exactly as passed. The nonce and timestamp that were signed
                    // are returned so the page can send them with the signature; the ticket itself
                    // is not returned.
                    output.Add("noncestr", noncestr);
                    output.Add("timestamp", timestamp);
                    output.Add("signature", signature);
                    Log.Debug("WxH5Config", "微信公众号生成返回的config：" + output.ToJson());
                }
            }
            catch (Exception ex)
            {
                Log.Error("WxH5Config", "GetH5Config获取错误:" + ex.Message);
                throw ex;
            }
            return output;
        }



        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="appid"></param>
        /// <param name="appsecret"></param>
        /// <param name="openid"></param>
        /// <returns></returns>
        public static SortedDictionary<string, string> GetUserInfo(string appid, string appsecret, string openid)
        {
            SortedDictionary<string, string> output = new SortedDictionary<string, string>();
            try
            {
                tempaccess_token = GetAccess_token(appid, appsecret);
                string data = HttpService.Get(string.Format("https://api.weixin.qq.com/cgi-bin/user/info?access_token={0}&openid={1}&lang=zh_CN", tempaccess_token, openid));
                // Any reply containing errcode triggers one forced token refetch and one retry of
                // the lookup. The second reply is parsed as it is, without a further retry.
                if (data.Contains("40014") || data.Contains("40001") || data.Contains("errcode"))  //追加判断access_token过期时，重新读取。
                {
                    Log.Debug("GetNoticeWx", "微信公众号生成的access_token1：" + data);
                    tempaccess_token = GetAccess_token(appid, appsecret, true);
                    data = HttpService.Get(string.Format("https://api.weixin.qq.com/cgi-bin/user/info?access_token={0}&openid={1}&lang=zh_CN", tempaccess_token, openid));
                }

                JsonTextReader reader = new JsonTextReader(new StringReader(data));
                Log.Debug("GetNoticeWx", "微信公众号生成的access_token2：" + data);
                // Only openid, subscribe and errcode are taken, using the same check that skips
                // property-name tokens and keeps the value token with the matching Path.
                while (reader.Read())
                {
                    if (reader.Value != null && !reader.Value.Equals("openid") && reader.Path.Equals("openid"))
                    {
                        output.Add("openid", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("subscribe") && reader.Path.Equals("subscribe"))
                    {
                        output.Add("subscribe", reader.Value.ToString());
                    }
                    #region 多余的
                    if (reader.Value != null && !reader.Value.Equals("errcode") && reader.Path.Equals("errcode"))
                    {
                        output.Add("errcode", reader.Value.ToString());
                    } 
                    #endregion
                }
            }
            catch (Exception)
            {
                throw;
            }
            return output;
        }


        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-1 and formats the 20-byte digest as 40 lowercase hex
        /// characters. BitConverter gives pairs such as 3F-A0, the dashes are removed and the
        /// letters are lowered, giving 3fa0.
        /// </summary>
        private static string SHA1Sign(string data)
        {
            byte[] data_byte = Encoding.UTF8.GetBytes(data);
            System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            byte[] mcode = sha1.ComputeHash(data_byte);
            sha1.Clear();
            string res = BitConverter.ToString(mcode);
            res = res.Replace("-", "");
            res = res.ToLower();
            return res;
        }

        /// <summary>
        /// Keeps the first six characters and hides the rest: abcdefgh becomes abcdef******. Null,
        /// empty or six-or-fewer-character input becomes just ******.
        /// </summary>
        private static string MaskSecret(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length <= 6)
                return "******";
            return value.Substring(0, 6) + "******";
        }

        /// <summary>
        /// 获取access_token
        /// </summary>
        /// <returns></returns>
        private static string GetAccess_token(string appid, string appsecret, bool force = false)
        {
            try
            {
                //access_token存活时间，默认2小时
                //规则：时间获取2小时之差，或者强制获取
                if (force || appid != tempaccess_tokenAppid || DateTime.Now.Subtract(getaccess_tokenTime).TotalSeconds > 7000)
                {
                    // Reached when forced, when the appid differs from the cached one, or more
                    // than 7000 s after the last fetch. A token fetched at t = 0 is reused at t =
                    // 6999 s and replaced by the first call after t = 7000 s.
                    var data = HttpService.Get(string.Format("https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid={0}&secret={1}", appid, appsecret));
                    JsonTextReader reader = new JsonTextReader(new StringReader(data));
                    while (reader.Read())
                    {
                        // The scan stops at the first access_token value. The appid and the time
                        // are recorded together with it, so later checks compare against a
                        // matching set.
                        if (reader.Value != null && !reader.Value.Equals("access_token") && reader.Path.Equals("access_token"))
                        {
                            tempaccess_token = reader.Value.ToString();
                            tempaccess_tokenAppid = appid;
                            getaccess_tokenTime = DateTime.Now;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // If the reply had no access_token, no field changed, and the previously cached token
            // is returned, which may be empty or belong to another appid.
            return tempaccess_token;
        }
        /// <summary>
        /// 获取JS-SDK权限验证的临时票据
        /// </summary>
        /// <param name="access_token"></param>
        /// <returns></returns>
        private static string Getjsapi_ticket(string access_token)
        {
            try
            {
                //jsapi_ticke存活时间，默认2小时
                //规则：时间获取2小时之差
                if (access_token != tempjsapi_ticketToken || DateTime.Now.Subtract(getjsapi_ticketTime).TotalSeconds > 7200)
                {
                    // Fetched when the token differs from the cached ticket's token or after 7200
                    // s. Example: if both were fetched at t = 0 and the token is replaced at t =
                    // 7001 s, the next ticket request refetches even though the ticket is younger
                    // than 7200 s.
                    var data = HttpService.Get(string.Format("https://api.weixin.qq.com/cgi-bin/ticket/getticket?access_token={0}&type=jsapi", access_token));
                    JsonTextReader reader = new JsonTextReader(new StringReader(data));
                    while (reader.Read())
                    {
                        if (reader.Value != null && !reader.Value.Equals("ticket") && reader.Path.Equals("ticket"))
                        {
                            tempjsapi_ticket = reader.Value.ToString();
                            tempjsapi_ticketToken = access_token;
                            getjsapi_ticketTime = DateTime.Now;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // If the reply had no ticket, the previous cached ticket is returned unchanged.
            return tempjsapi_ticket;
        }
    }
}

/*
 * Sends markdown notifications to WeWork group-robot webhooks and fetches WeWork access tokens for
 * the configured corp id. SendMoveHourceRoobotMsg picks a robot key by city and hands the text to
 * SendRoobotMsg, which wraps it in a markdown JSON payload and POSTs it.
 * SendAreaMonitorUserCheckMsg builds its own audit message and posts it to a fixed webhook key.
 * GetAccessToken keeps two static dictionaries keyed by agentId, one for tokens and one for expiry
 * times, and refetches when either entry is missing or the expiry has passed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 企业微信群Roobot消息
    /// </summary>
    public static class WeWorkHelper
    {
        private static string corpid = "YOUR_CORP_ID"; //企业微信企业ID
        /// <summary>
        /// Robot keys by city name; the "default" entry serves every city not listed here.
        /// </summary>
        private static Dictionary<string, string> MoveHourceRoobotKey = new Dictionary<string, string>()
        {
            {"default","YOUR_ROBOT_KEY" },
            {"北京市","YOUR_ROBOT_KEY" },
            {"成都市","YOUR_ROBOT_KEY" },
        };
        public static void SendMoveHourceRoobotMsg(string city, string content)
        {
            // Only an exact key match picks a city key; any other city, for example "上海市", falls
            // back to "default", and a null city makes ContainsKey throw.
            var SendKey = MoveHourceRoobotKey.ContainsKey(city) ? MoveHourceRoobotKey.Where(t => t.Key.Contains(city)).Select(t => t.Value).FirstOrDefault() : MoveHourceRoobotKey["default"];
            SendRoobotMsg(content, SendKey);
        }

        /// <summary>
        /// Cache keyed by agentId. An entry is refreshed once the expiry time reported with it has passed.
        /// </summary>
        private static Dictionary<string, string> AccessToken = new Dictionary<string, string>();
        /// <summary>
        /// Absolute local expiry time per agentId; an agentId with a token but no entry here counts
        /// as expired on every call.
        /// </summary>
        private static Dictionary<string, DateTime> AccessTokenExpire = new Dictionary<string, DateTime>();

        /// <summary> 
        /// 区域班长审核通知————企业微信通知公众号上活动组
        /// </summary> 
        public static void SendAreaMonitorUserCheckMsg(string cityAndarea, string name, string mobile, DateTime createTime)
        {
            using (WebClient client = new WebClient())
            {
                // Markdown body using WeWork font colour tags: "comment" for labels and "warning"
                // for the area and the time, which is formatted as year-month-day 24-hour time.
                string content = "<font color=\"comment\">推送类型：</font><font>区域班长审核</font>\n" +
                    "<font color=\"comment\">区域：</font>\n" +
                    "<font color=\"warning\">" + (cityAndarea) + "</font>\n" +
                    "<font color=\"comment\">手机号：</font><font>" + (mobile) + "</font>\n" +
                    "<font color=\"comment\">时间：</font>\n" +
                    "<font color=\"warning\">" + (createTime.ToString("yyyy-MM-dd HH:mm:ss")) + "</font>\n";
                // Serializes to {"msgtype":"markdown","markdown":{"content":...}}, the shape the
                // robot webhook expects.
                var objData = new { msgtype = "markdown", markdown = new { content = content } };
                try
                {
                    // UploadData sends a POST; any network or HTTP error is caught and discarded,
                    // so the caller gets no sign of failure.
                    byte[] responseBytes = client.UploadData("https://qyapi.weixin.qq.com/cgi-bin/webhook/send?key=YOUR_AUDIT_ROBOT_KEY", Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(objData)));
                    string responsefromServer = Encoding.UTF8.GetString(responseBytes);
                }
                catch (Exception)
                {

                }


            }
        }

        public static void SendRoobotMsg(string content, string sendKey)
        { 
            using (WebClient client = new WebClient())
            {
                var objData = new { msgtype = "markdown", markdown = new { content = content } };
                try
                {

                    // The key is appended to the query string as given, without URL escaping;
                    // errors are swallowed as in the audit sender.
                    byte[] responseBytes = client.UploadData("https://qyapi.weixin.qq.com/cgi-bin/webhook/send?key=" + sendKey, Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(objData)));
                    string responsefromServer = Encoding.UTF8.GetString(responseBytes);
                }
                catch (Exception)
                {

                }


            }
        }

        public static string GetAccessToken(string agentId, string secret)
        {
            // A cached token is reused only while both dictionaries hold the agentId and the
            // stored expiry is later than now.
            if (AccessToken.ContainsKey(agentId) && AccessTokenExpire.ContainsKey(agentId) && AccessTokenExpire[agentId] > DateTime.Now)
            {
                return AccessToken[agentId];
            }
            else
            {
                using (WebClient client = new WebClient())
                {
                    string content = client.DownloadString("https://qyapi.weixin.qq.com/cgi-bin/gettoken?corpid=" + corpid + "&corpsecret=" + secret);
                    // Response values are read into a string dictionary, so expires_in comes back
                    // as text and is parsed below.
                    Dictionary<string, string> data = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                    if (data.ContainsKey("access_token"))
                    {
                        AccessToken[agentId] = data["access_token"];
                        int expiresIn;
                        if (data.ContainsKey("expires_in") && int.TryParse(data["expires_in"], out expiresIn))
                        {
                            // Example: expires_in 7200 stores now plus two hours as the expiry.
                            AccessTokenExpire[agentId] = DateTime.Now.AddSeconds(expiresIn);
                        }
                        else
                        {
                            // With no usable expiry the entry is dropped, so the next call fetches
                            // again.
                            AccessTokenExpire.Remove(agentId);
                        }
                    }
                    // If the reply had no access_token, this returns the token cached earlier for
                    // the agentId, or throws KeyNotFoundException when there is none.
                    return AccessToken[agentId];
                }
            }
        }
    }
}

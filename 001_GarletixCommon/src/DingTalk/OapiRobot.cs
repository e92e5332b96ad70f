/*
 * Posts a text message to a DingTalk group robot webhook. The URL carries the access token, a
 * millisecond timestamp and an HMAC-SHA256 signature computed from the timestamp and the secret.
 * The JSON body holds the text and the mobile numbers to @. DingTalk's raw reply is returned
 * unchanged, and transport errors surface as WebClient exceptions.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Garletix.Common.DingTalk
{
    /// <summary>
    /// 钉钉群机器人
    /// </summary>
    public static class OapiRobot
    {
        /// <summary>
        /// 机器人Webhook地址，取appSettings的DingTalkRobotUrl
        /// </summary>
        private static string RobotUrl
        {
            // Falls back to DingTalk's send endpoint when the setting is missing.
            get { return ConfigurationManager.AppSettings["DingTalkRobotUrl"] ?? "https://oapi.dingtalk.com/robot/send"; }
        }

        /// <summary>
        /// 发送文本消息，返回钉钉的应答
        /// </summary>
        /// <param name="accessToken">机器人access_token</param>
        /// <param name="secret">加签密钥</param>
        /// <param name="content">消息内容</param>
        /// <param name="atMobiles">要@的手机号，可为null</param>
        /// <param name="isAtAll">是否@所有人</param>
        public static string OapiRobotText(string accessToken, string secret, string content, List<string> atMobiles, bool isAtAll)
        {
            // 加签：timestamp + "\n" + secret 以secret做HmacSHA256，Base64后再UrlEncode
            long timestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            string sign;
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                // The secret is both the HMAC key and part of the signed text, which is the
                // timestamp digits in Unix milliseconds, a newline, then the secret.
                sign = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(timestamp + "\n" + secret)));
            }
            // If the configured URL already has a query string, parameters are appended with &
            // instead of ?. The token and the Base64 signature are escaped, since Base64 can
            // contain +, / and =.
            string url = RobotUrl + (RobotUrl.Contains("?") ? "&" : "?")
                + "access_token=" + Uri.EscapeDataString(accessToken)
                + "&timestamp=" + timestamp
                + "&sign=" + Uri.EscapeDataString(sign);

            // A null atMobiles is sent as an empty array.
            string body = JsonConvert.SerializeObject(new
            {
                msgtype = "text",
                text = new { content = content },
                at = new { atMobiles = atMobiles ?? new List<string>(), isAtAll = isAtAll }
            });
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json;charset=utf-8";
                return client.UploadString(url, "POST", body);
            }
        }
    }
}

/*
 * Handles a pushed HTTP request whose body is a JSON array of call records. It reads the body,
 * passes each record to the notifly subscribers, and replies with JSON code 0 if every record
 * succeeded or code 1 otherwise. It works on HttpContext.Current, so it must run inside a request.
 */
using System.Collections.Generic;
using System.IO;
using System.Web;
using Newtonsoft.Json;

namespace Garletix.Common.AliyunDyplsapi.AXB
{
    /// <summary>
    /// 接收号码隐私保护的通话回执（HTTP推送：请求体为回执的JSON数组）
    /// </summary>
    public class AliyunDyplsapiReceiveMsg
    {
        /// <summary>
        /// 处理一条回执，返回是否处理成功
        /// </summary>
        public delegate bool notiflyData(object result);

        /// <summary>
        /// 回执处理事件
        /// </summary>
        public event notiflyData notifly;

        /// <summary>
        /// 读取当前请求中的回执，逐条交给notifly处理，并应答推送方
        /// </summary>
        public void Handle()
        {
            var context = HttpContext.Current;
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                body = reader.ReadToEnd();
            }
            // An empty body or JSON null gives an empty list, which is answered with success.
            var list = JsonConvert.DeserializeObject<List<AliyunDyplsapiReceiveMsgModel>>(body) ?? new List<AliyunDyplsapiReceiveMsgModel>();
            bool success = true;
            foreach (var model in list)
            {
                // The handler is called before the && with success, so later records are still
                // handled after a failure. With no subscriber a record counts as success. With
                // several subscribers, only the last one's return value is used.
                success = (notifly == null || notifly(model)) && success;
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(success ? "{\"code\":0,\"msg\":\"成功\"}" : "{\"code\":1,\"msg\":\"处理失败\"}");
        }
    }
}

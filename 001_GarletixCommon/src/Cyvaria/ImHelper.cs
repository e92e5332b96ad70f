using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// IM相关方法
    /// </summary>
    public class ImHelper
    {
        /// <summary>
        /// 服务端域名
        /// </summary>
        private string ServerHost;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="serverHost">服务端域名</param>
        public ImHelper(string serverHost)
        {
            // This sets the process-wide protocol list for every later HTTP call in the AppDomain,
            // not only this client, and it runs again on each construction.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServerHost = serverHost;
        }

        /// <summary>
        /// Returns null on any failure (network, timeout, bad JSON) and writes no log, so callers
        /// that read result.code without a null check will throw NullReferenceException.
        /// </summary>
        private ResponseData Get(string url)
        {
            try
            {
                // Reads use a 3-second timeout, unlike the 60 seconds that Post allows.
                using (var client = new MyWebClient(3000))
                {
                    var s1 = client.DownloadData(ServerHost + url);
                    var res = Encoding.UTF8.GetString(s1);
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseData>(res);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the request or deserialization fails; the error is logged. Callers
        /// must treat null as failure before reading code or data.
        /// </summary>
        private ResponseData Post(string url, object postObject)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                // Posts may take up to 60 seconds, so a slow IM server blocks the calling request
                // thread for that long.
                using (var client = new MyWebClient(60000))
                {
                    client.Headers["Content-Type"] = "application/json";
                    var s1 = client.UploadData(ServerHost + url, "POST", Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(postObject)));
                    var res = Encoding.UTF8.GetString(s1);
                    // Every response body is logged at debug level, which includes message
                    // contents and ids.
                    WxPayAPI.Log.Debug("imhelper", "url:" + url + "，res:" + res, string.Empty);
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseData>(res);
                }
            }
            catch (Exception ex)
            {
                WxPayAPI.Log.Error("imhelper请求异常", ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="headImage">头像</param>
        /// <returns></returns>
        public bool Login(string userId, string headImage)
        {
            // The nickname is sent as the userId; headImage is the only profile field that is
            // passed through.
            var result = Post("/api/Account/Login", new { userId = userId, nickName = userId, headImg = headImage });
            // Success only means a JSON reply came back; the response code is not checked, so a
            // non-200 reply still returns true.
            if (result == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 绑定客户端身份信息
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="deviceId">设备Id:IOS应用生成的UUID</param>
        /// <param name="pushClientId">Android移动推送客户端Id</param>
        /// <returns></returns>
        public bool BindDevice(string userId,  string deviceId, string pushClientId)
        {
            var result = Post("/api/Account/BindDevice", new { userId = userId, deviceId = deviceId, pushClientId = pushClientId });
            // As with Login, any parsed reply counts as success whatever its code.
            if (result == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建群
        /// </summary>
        /// <param name="name">群名称</param>
        /// <param name="ownerId">群创建人Id</param>
        /// <returns></returns>
        public string CreateGroup(string name, string ownerId)
        {
            // The group is created with an empty head image.
            var result = Post("/api/Conversation/CreateGroup", new { userId = ownerId, groupName = name, headImg = string.Empty });
            if (result == null)
            {
                return string.Empty;
            }
            // data is serialized to text and parsed again into a dictionary; a reply without a
            // groupId key throws KeyNotFoundException, and a null data throws
            // NullReferenceException.
            var resData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(result.data.ToString());
            return resData["groupId"].ToString();
        }

        /// <summary>
        /// 拉人入群
        /// </summary>
        /// <param name="groupId">群Id</param>
        /// <param name="ownerId">操作者Id</param>
        /// <param name="userIds">用户Id集合</param>
        /// <returns></returns>
        public bool IntoGroup(string groupId, string ownerId, params string[] userIds)
        {
            var result = Post("/api/Conversation/IntoGroup", new { userId = ownerId, groupId = groupId, toUsers = userIds });
            if (result == null)
            {
                return false;
            }
            else
            {
                try
                {
                    // The server is expected to return a bare boolean in data, such as "True" or
                    // "false"; anything else takes the catch path.
                    return bool.Parse(result.data.ToString());
                }
                catch (Exception)
                {
                    try
                    {
                        // Logging has its own try because data may be null, in which case ToString
                        // throws again.
                        WxPayAPI.Log.Error("imhelper", result.data.ToString());
                    }
                    catch (Exception)
                    {
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取会话列表
        /// </summary>
        /// <param name="userId">客户端Id</param>
        /// <param name="page">页码</param>
        /// <param name="limit">分页大小</param>
        /// <returns></returns>
        public object GetConversationList(string userId, int page, int limit)
        {
            var result = Get(string.Format("/api/Conversation/List?userId={0}&page={1}&limit={2}", userId, page, limit));
            // A failed Get returns null, so this line throws instead of returning null.
            return result.data;
        }

        /// <summary>
        /// 消息类型枚举
        /// </summary>
        public enum MsgTypeEnum
        {
            /// <summary>
            /// The numeric values go on the wire through Convert.ToInt16 in SendMsg and are read
            /// back in MsgListModel, so they must stay in step with the server.
            /// </summary>
            Text=1,
            Img=2,
            Location=3,
            RichText=4
        }
        /// <summary>
        /// 发送信息
        /// </summary>
        /// <param name="groupId">群Id</param>
        /// <param name="userId">发送者Id</param>
        /// <param name="type">消息类型</param>
        /// <param name="content">消息内容,如果是图片则为图片的串base64</param>
        /// <returns></returns>
        public SendMsgResponse SendMsg(string groupId, string userId, MsgTypeEnum type, string content)
        {
            // A null result from Post is not handled and throws at the code check below.
            var result = Post("/api/Conversation/SendMsg", new { userId = userId, groupId = groupId, msg = new { msgType = Convert.ToInt16(type), content = content } });
            if (result.code != 200)
            {
                return new SendMsgResponse() { IsSuccess = false, ErrorMsg = result.msg, MsgId = string.Empty };
            }
            // On success the server's data must itself carry IsSuccess and MsgId; the flag is not
            // set here.
            var sendRes=Newtonsoft.Json.JsonConvert.DeserializeObject<SendMsgResponse>(result.data.ToString());
            return sendRes;
        }

        /// <summary>
        /// 发送消息返回对象
        /// </summary>
        public class SendMsgResponse
        {
            /// <summary>
            /// 是否成功
            /// </summary>
            public bool IsSuccess { get; set; }

            /// <summary>
            /// 错误信息
            /// </summary>
            public string ErrorMsg { get; set; }

            /// <summary>
            /// Im消息Id
            /// </summary>
            public string MsgId { get; set; }
        }

        /// <summary>
        /// 改变会话置顶状态
        /// </summary>
        /// <param name="covId">会话Id</param>
        /// <param name="userId">用户Id</param>
        /// <param name="isTop">是否置顶</param>
        /// <returns></returns>
        public bool CovTopChange(string covId, string userId, bool isTop)
        {
            var result = Post("/api/Conversation/CovTopChange", new { covId = covId, userId = userId, isTop = isTop });
            // This throws if Post returned null; only code 200 counts as success.
            if (result.code != 200)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 会话隐藏与显示
        /// </summary>
        /// <param name="covId">会话Id</param>
        /// <param name="userId">用户Id</param>
        /// <param name="isHidden">是否隐藏</param>
        /// <returns></returns>
        public bool CovHiddenChange(string covId, string userId, bool isHidden)
        {
            var result = Post("/api/Conversation/CovHiddenChange", new { covId = covId, userId = userId, isHidden = isHidden });
            if (result.code != 200)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 找消息列表
        /// </summary>
        /// <param name="groupOrUserId">群组或者用户Id(这是会话ID,私聊和群聊通用)</param>
        /// <param name="page">页码</param>
        /// <param name="limit">分页大小</param>
        /// <returns></returns>
        public List<MsgListModel> MsgList(string groupOrUserId, int page = 1, int limit = 10)
        {
            var result = Get(string.Format("/api/Conversation/MsgList?groupOrUserId={0}&page={1}&limit={2}", groupOrUserId, page, limit));
            // Every method from here on reads result.code directly, so a network failure (null
            // result) throws instead of reaching the fallback value.
            if (result.code != 200)
            {
                return new List<MsgListModel>();
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<MsgListModel>>(result.data.ToString());
        }
        

        /// <summary>
        /// 根据消息Id查看消息内容
        /// </summary>
        /// <param name="msgId">消息Id</param>
        /// <returns></returns>
        public MsgListModel MsgInfo(string msgId)
        {
            // msgId is appended without URL encoding, and the same holds for the ids in the
            // queries below.
            var result = Get("/api/Conversation/MsgInfo?msgId=" + msgId);
            if (result.code != 200)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<MsgListModel>(result.data.ToString());
        }

        /// <summary>
        /// 获取指定会话未读数
        /// </summary>
        /// <param name="groupId">群Id</param>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public int GetCovUnreadCount(string groupId, string userId)
        {
            var result = Get("/api/Conversation/GetCovUnreadCount?groupId=" + groupId + "&userId=" + userId);
            if (result.code != 200)
            {
                return 0;
            }
            // Convert.ToInt16 limits the count to 32767; a larger value throws OverflowException.
            return Convert.ToInt16(result.data.ToString());
        }

        /// <summary>
        /// 获取所有未读会话数
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public int GetAllUnreadCount(string userId)
        {
            var result = Get("/api/Conversation/GetAllUnreadCount?userId=" + userId);
            if (result.code != 200)
            {
                return 0;
            }
            // The same Int16 limit applies to the total unread count.
            return Convert.ToInt16(result.data.ToString());
        }

        /// <summary>
        /// 清除会话未读数
        /// </summary>
        /// <param name="covId">会话Id</param>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public bool ClearCovUnreadCount(string covId, string userId)
        {
            // The ids travel in the query string and the body is an empty JSON object, "{}".
            var result = Post("/api/Conversation/ClearCovUnreadCount?covId=" + covId + "&userId=" + userId, new { });
            if (result.code != 200)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up the conversation id for a user in a group; returns an empty string when the
        /// code is not 200.
        /// </summary>
        public string GetCovId(string groupId,string userId)
        {
            var result = Get("/api/Conversation/GetCovId?groupId=" + groupId + "&userId=" + userId);
            if (result.code != 200)
            {
                return string.Empty;
            }
            return result.data.ToString();
        }

        /// <summary>
        /// 发送Action
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="data">Action数据</param>
        /// <returns></returns>
        public bool PushToUser(string userId,string data)
        {
            // data is sent as an opaque string and goes to the user as a push.
            var result = Post("/api/Conversation/PushToUser", new { userId = userId, data = data });
            if (result.code != 200)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 通用返回结果
        /// </summary>
        class ResponseData
        {
            /// <summary>
            /// 200成功，其他失败
            /// </summary>
            public int code { get; set; }

            /// <summary>
            /// 错误信息json
            /// </summary>
            public string msg { get; set; }

            /// <summary>
            /// 返回数据json
            /// </summary>
            public object data { get; set; }
        }
        /// <summary>
        /// 消息
        /// </summary>
        public class MsgListModel
        {
            /// <summary>
            /// 消息Id
            /// </summary>
            public string Id { get;set;}

            /// <summary>
            /// 来源用户Id
            /// </summary>
            public string FromUserId { get;set;}

            /// <summary>
            /// 表示是否是自己发的
            /// </summary>
            public bool IsSelfMessage { get; set; }

            /// <summary>
            /// 创建时间
            /// </summary>
            public string CreateTime { get; set; }

            /// <summary>
            /// 已读列表（除自己）
            /// </summary>
            public List<string> ReaderList { get; set; }

            /// <summary>
            /// 消息内容
            /// </summary>
            public MsgInfo Msg { get; set; }

            /// <summary>
            /// 消息内容
            /// </summary>
            public class MsgInfo
            {
                /// <summary>
                /// 消息类型
                /// </summary>
                public MsgTypeEnum MsgType { get; set; }

                /// <summary>
                /// 消息内容
                /// </summary>
                public string Content { get; set; }
            }
        }

        /// <summary>
        /// 自定义WebClient,加入超时功能
        /// </summary>
        private class MyWebClient : WebClient
        {
            /// <summary>
            /// 超时时间(毫秒)
            /// </summary>
            private int _timeout;  
            /// <summary>
            /// Changing Timeout only takes effect for requests created after the change, because
            /// GetWebRequest reads it.
            /// </summary>
            public int Timeout
            {
                get
                {  return _timeout;  }
                set
                {  _timeout = value;  }
            }

            /// <summary>
            /// 默认时间30秒
            /// </summary>
            public MyWebClient() : this(30000) { }

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="timeout">超时时间(毫秒)</param> 
            public MyWebClient(int timeout)
            {
                this._timeout = timeout;
            }

            /// <summary>
            /// WebClient has no timeout setting of its own, so it is applied here to each request
            /// it creates.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                var objWebRequest = base.GetWebRequest(address);
                //平常配置request的属性
                if (objWebRequest != null)
                {
                    // This governs the synchronous DownloadData/UploadData calls that are used
                    // above.
                    objWebRequest.Timeout = this._timeout;
                }
                return objWebRequest;
            }
        }

    }
}

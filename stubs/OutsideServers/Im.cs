// Stands in for the IM server (appSettings ImServerHost = http://127.0.0.1:8090) that
// Garletix.Common.Cyvaria.ImHelper calls: group chats kept in memory while the program runs. It
// answers CreateGroup, IntoGroup and SendMsg (which fill it) and MsgList and GetCovId (which read
// it), each as {code,msg,data} with code 200 for success; an unknown group or member gets code 404.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Garletix.Stubs.OutsideServers
{
    public static partial class Program
    {
        private class ImGroup
        {
            public readonly Dictionary<string, string> CovIds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // member -> conversation id
            public readonly List<Dictionary<string, object>> Msgs = new List<Dictionary<string, object>>();
        }

        private static readonly Dictionary<string, ImGroup> imGroups = new Dictionary<string, ImGroup>(StringComparer.OrdinalIgnoreCase);

        private static object ImReply(object data) { return new { code = 200, msg = "ok", data = data }; }
        private static object ImRefuse(string msg) { return new { code = 404, msg = msg, data = (object)null }; }

        private static Dictionary<string, object> ImBody(string body) { return (Dictionary<string, object>)json.DeserializeObject(body); }

        /// <summary>POST /api/Conversation/CreateGroup {userId,groupName,headImg}: a new group with its owner; data {groupId}.</summary>
        private static object ImCreateGroup(HttpListenerRequest request, string body)
        {
            var b = ImBody(body);
            string groupId = Guid.NewGuid().ToString("N");
            var group = new ImGroup();
            group.CovIds[Convert.ToString(b["userId"])] = Guid.NewGuid().ToString("N");
            lock (locker) imGroups[groupId] = group;
            return ImReply(new { groupId = groupId });
        }

        /// <summary>POST /api/Conversation/IntoGroup {userId,groupId,toUsers}: the owner (a member) adds users; data true.</summary>
        private static object ImIntoGroup(HttpListenerRequest request, string body)
        {
            var b = ImBody(body);
            lock (locker)
            {
                ImGroup group;
                if (!imGroups.TryGetValue(Convert.ToString(b["groupId"]), out group)) return ImRefuse("群不存在");
                if (!group.CovIds.ContainsKey(Convert.ToString(b["userId"]))) return ImRefuse("不是群成员");
                foreach (object u in (object[])b["toUsers"])
                    if (!group.CovIds.ContainsKey(Convert.ToString(u))) group.CovIds[Convert.ToString(u)] = Guid.NewGuid().ToString("N");
            }
            return ImReply(true);
        }

        /// <summary>POST /api/Conversation/SendMsg {userId,groupId,msg:{msgType,content}}: a member's message; data {IsSuccess,MsgId}.</summary>
        private static object ImSendMsg(HttpListenerRequest request, string body)
        {
            var b = ImBody(body);
            var msg = (Dictionary<string, object>)b["msg"];
            string userId = Convert.ToString(b["userId"]), msgId = Guid.NewGuid().ToString("N");
            lock (locker)
            {
                ImGroup group;
                if (!imGroups.TryGetValue(Convert.ToString(b["groupId"]), out group)) return ImRefuse("群不存在");
                if (!group.CovIds.ContainsKey(userId)) return ImRefuse("不是群成员");
                group.Msgs.Add(new Dictionary<string, object>
                {
                    { "Id", msgId }, { "FromUserId", userId }, { "IsSelfMessage", false },
                    { "CreateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, { "ReaderList", new string[0] },
                    { "Msg", new { MsgType = Convert.ToInt32(msg["msgType"]), Content = Convert.ToString(msg["content"]) } }
                });
            }
            return ImReply(new { IsSuccess = true, ErrorMsg = "", MsgId = msgId });
        }

        /// <summary>GET /api/Conversation/MsgList?groupOrUserId=&amp;page=&amp;limit=: a group's messages, newest first, one page.</summary>
        private static object ImMsgList(HttpListenerRequest request, string body)
        {
            int page = Math.Max(1, int.Parse(request.QueryString["page"] ?? "1")), limit = int.Parse(request.QueryString["limit"] ?? "10");
            lock (locker)
            {
                ImGroup group;
                if (!imGroups.TryGetValue(request.QueryString["groupOrUserId"] ?? "", out group)) return ImRefuse("会话不存在");
                return ImReply(Enumerable.Reverse(group.Msgs).Skip((page - 1) * limit).Take(limit).ToList());
            }
        }

        /// <summary>GET /api/Conversation/GetCovId?groupId=&amp;userId=: the member's conversation id of the group.</summary>
        private static object ImGetCovId(HttpListenerRequest request, string body)
        {
            lock (locker)
            {
                ImGroup group;
                string covId;
                if (!imGroups.TryGetValue(request.QueryString["groupId"] ?? "", out group) || !group.CovIds.TryGetValue(request.QueryString["userId"] ?? "", out covId))
                    return ImRefuse("会话不存在");
                return ImReply(covId);
            }
        }
    }
}

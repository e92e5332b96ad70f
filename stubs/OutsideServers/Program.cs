// Stands in for the outside HTTP servers that the code calls by a URL from a setting. One local
// HttpListener answers them all; each server is a set of routes (path -> handler) in Routes.
//   DingTalk robot (appSettings DingTalkRobotUrl = http://127.0.0.1:8090/robot/send): accepts the
//   message as the service does ({"errcode":0,"errmsg":"ok"}) and appends it to outbox/dingtalk.log.
//   IM server (appSettings ImServerHost): Im.cs. Douyin pay refund (appSettings DyRefundUrl): Douyin.cs.
// usage: mono OutsideServers.exe OUTBOX_FOLDER [PREFIX]   (PREFIX default http://127.0.0.1:8090/)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace Garletix.Stubs.OutsideServers
{
    public static partial class Program
    {
        private static string outbox;
        private static readonly object locker = new object();
        private static readonly JavaScriptSerializer json = new JavaScriptSerializer();

        /// <summary>Routes: "METHOD /path" -> handler(request, body) returning the JSON reply.</summary>
        private static readonly Dictionary<string, Func<HttpListenerRequest, string, object>> Routes =
            new Dictionary<string, Func<HttpListenerRequest, string, object>>(StringComparer.OrdinalIgnoreCase)
            {
                { "POST /robot/send", DingTalkRobotSend },
                { "POST /api/apps/ecpay/v1/create_refund", DouyinCreateRefund },
                { "POST /douyin/accept", DouyinAccept },
                { "POST /api/Conversation/CreateGroup", ImCreateGroup }, { "POST /api/Conversation/IntoGroup", ImIntoGroup }, // IM server (Im.cs)
                { "POST /api/Conversation/SendMsg", ImSendMsg }, { "GET /api/Conversation/MsgList", ImMsgList }, { "GET /api/Conversation/GetCovId", ImGetCovId },
            };

        public static int Main(string[] args)
        {
            if (args.Length < 1) { Console.Error.WriteLine("usage: OutsideServers.exe OUTBOX_FOLDER [PREFIX]"); return 2; }
            outbox = Path.GetFullPath(args[0]);
            string prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8090/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("outside servers on " + prefix + ", outbox " + outbox);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            int status = 200;
            string reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                Func<HttpListenerRequest, string, object> handler;
                if (Routes.TryGetValue(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath, out handler))
                    reply = json.Serialize(handler(context.Request, body));
                else { status = 404; reply = "{\"error\":\"not found\"}"; }
            }
            catch (Exception ex) { status = 500; reply = json.Serialize(new { error = ex.Message }); }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json;charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (ObjectDisposedException) { } // the listener has answered already (411 to a POST without Content-Length)
        }

        /// <summary>Appends one line "time TAB fields..." to outbox/NAME.log; line breaks become spaces.</summary>
        private static void Append(string name, params string[] fields)
        {
            var line = new StringBuilder(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            foreach (string f in fields) line.Append('\t').Append((f ?? "").Replace("\r", " ").Replace("\n", " ").Replace("\t", " "));
            lock (locker)
            {
                Directory.CreateDirectory(outbox);
                File.AppendAllText(Path.Combine(outbox, name + ".log"), line + Environment.NewLine, new UTF8Encoding(false));
            }
        }

        // ---- DingTalk robot ----

        /// <summary>POST /robot/send?access_token=…: a text message {"msgtype":"text","text":{"content":…}}.</summary>
        private static object DingTalkRobotSend(HttpListenerRequest request, string body)
        {
            var message = json.DeserializeObject(body) as Dictionary<string, object>;
            object text;
            string content = message != null && message.TryGetValue("text", out text) && text is Dictionary<string, object> t && t.ContainsKey("content")
                ? Convert.ToString(t["content"]) : body;
            Append("dingtalk", request.QueryString["access_token"], content);
            return new { errcode = 0, errmsg = "ok" };
        }
    }
}

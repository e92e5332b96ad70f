// Stands in for the Douyin pay server's refund endpoint (appSettings DyRefundUrl =
// http://127.0.0.1:8090/api/apps/ecpay/v1/create_refund). A billing service: each request is appended to
// outbox/douyin.log and refused ({"err_no":1,...}); only a refund number that a test's own call has named
// (POST /douyin/accept?out_refund_no=…) is accepted, once ({"err_no":0,...,"refund_no":…}).
using System;
using System.Collections.Generic;
using System.Net;

namespace Garletix.Stubs.OutsideServers
{
    public static partial class Program
    {
        private static readonly HashSet<string> douyinAccepted = new HashSet<string>();

        /// <summary>POST /api/apps/ecpay/v1/create_refund: {app_id, out_order_no, out_refund_no, reason, refund_amount, sign, …}.</summary>
        private static object DouyinCreateRefund(HttpListenerRequest request, string body)
        {
            var refund = json.DeserializeObject(body) as Dictionary<string, object> ?? new Dictionary<string, object>();
            Func<string, string> field = name => refund.ContainsKey(name) ? Convert.ToString(refund[name]) : "";
            bool accepted;
            lock (douyinAccepted) accepted = douyinAccepted.Remove(field("out_refund_no"));
            Append("douyin", field("out_order_no"), field("out_refund_no"), field("refund_amount"), field("reason"), field("sign"), accepted ? "accepted" : "refused");
            if (!accepted) return new { err_no = 1, err_tips = "退款被拒绝（本地替身）" };
            return new { err_no = 0, err_tips = "", refund_no = "dy" + Guid.NewGuid().ToString("N") };
        }

        /// <summary>POST /douyin/accept?out_refund_no=…: the next refund with this number is accepted (tests only).</summary>
        private static object DouyinAccept(HttpListenerRequest request, string body)
        {
            lock (douyinAccepted) douyinAccepted.Add(request.QueryString["out_refund_no"]);
            return new { accept = request.QueryString["out_refund_no"] }; // no err_no: DyRefundUrl pointed here accepts nothing
        }
    }
}

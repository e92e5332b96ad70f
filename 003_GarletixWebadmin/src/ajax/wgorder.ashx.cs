/*
 * Returns review-order information as JSON to signed-in admin pages. ProcessRequest checks for a
 * current user, keeps the context in a field and, when the lower-cased "action" is
 * "getrevieworder", calls Info. Info wraps the OrderService result in a TableResult with code 0
 * and writes it through that stored context.
 */
using System;
using System.Web;
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Model.Ext;
using Garletix.Content.ResponseModel;
using Garletix.Content.Service;
using Garletix.Content.Service.Ext;
using Garletix.Repository;

namespace Garletix.Web.admin.ajax
{
    /// <summary>
    /// WgOrder 的摘要说明
    /// </summary>
    public class wgOrder : IHttpHandler
    {
        private HttpContext _context;

        public void ProcessRequest(HttpContext context)
        {
            // When no user is signed in, the response is only a redirect script to the login page.
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }
            context.Response.ContentType = "text/plain";

            this._context = context;

            string action = DTRequest.GetString("action").ToLower();

            // An action other than "getrevieworder" matches no case, so the response body stays
            // empty.
            switch (action)
            {
                case "getrevieworder":
                    Info();
                    break;
            }
        }

        public void Info()
        {
            var info = new OrderService().GetReviewOrderInfo();

            TableResult tableResult = new TableResult();

            tableResult.data = info;
            tableResult.code = 0;
            // dataCount stays 0 whatever data holds, so it is not a row count.
            tableResult.dataCount = 0;
            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }

        public bool IsReusable
        {
            get
            {
                // This is false because the per-request context lives in an instance field.
                return false;
            }
        }

        private class TableResult
        {
            public int code { get; set; }
            public string msg { get; set; }

            public int dataCount { get; set; }

            public Object data { get; set; }
        }
    }
}

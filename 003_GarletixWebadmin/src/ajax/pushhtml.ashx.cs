/*
 * Answers signed-in admin AJAX calls by looking up a record for the "mobile" request value and
 * writing it back as JSON. ProcessRequest checks for a current user, keeps the context in a field,
 * then dispatches on the lower-cased "action" value. The two lookup methods write through that
 * stored context, so they depend on ProcessRequest having set it first.
 */
using System;
using System.Web;
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Principal;
using Garletix.Content.Service;

namespace Garletix.Web.admin.ajax
{
    /// <summary>
    /// pushhtml 的摘要说明
    /// </summary>
    public class pushhtml : IHttpHandler
    {
        private HttpContext _context;

        public void ProcessRequest(HttpContext context)
        {
            // Without a signed-in user, the only output is a script that sends the parent frame to
            // the login page, and the return stops any dispatch.
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }
            context.Response.ContentType = "text/plain";

            this._context = context;

            // Lower-casing makes the action match case-insensitively, so "BigMoveLog" becomes
            // "bigmovelog". Any other value matches no case and leaves the body empty.
            string action = DTRequest.GetString("action").ToLower();

            switch(action)
            {
                case "bigmovelog":
                    BigMoveLog();
                    break;
                case "businesscooperation":
                    BusinessCooperation();
                    break;
            }
        }

        public void BigMoveLog()
        {
            var m = new BigMoveLogService().Info(DTRequest.GetString("mobile"));

            // The service result is wrapped with a fixed code 0 and msg "ok", whatever the lookup
            // returned.
            var tableResult = new InfoResult();

            tableResult.data = m;
            tableResult.code = 0;

            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }

        public void BusinessCooperation()
        {
            var m = new BusinessCooperationService().Info(DTRequest.GetString("mobile"));

            var tableResult = new InfoResult();

            tableResult.data = m;
            tableResult.code = 0;

            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }


        public bool IsReusable
        {
            get
            {
                // This is false because each request's context is held in the _context field.
                return false;
            }
        }

        private class InfoResult
        {
            public int code { get; set; }
            public string msg { get; set; }
            public Object data { get; set; }
        }
    }
}

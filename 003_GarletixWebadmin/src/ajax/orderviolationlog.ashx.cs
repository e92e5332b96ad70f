/*
 * Admin endpoint for violation records, behind the same manager login check. "list" passes paging
 * and filter values to VirtualMobileALiService.ViolationList and returns that page with its total.
 * "change" asks the same service to clear one record and reports whether it succeeded.
 */
using System;
using System.Web;
using Garletix.Content;
using Garletix.Common;
using Garletix.Content.Model.Ext;
using Garletix.Content.Service;

namespace Garletix.Web.admin.ajax
{
    /// <summary>
    ///orderviolationlog 的摘要说明
    /// </summary>
    public class OrderViolationLog : IHttpHandler
    {
        private HttpContext _context;

        public void ProcessRequest(HttpContext context)
        {

            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }

            context.Response.ContentType = "text/plain";

            this._context = context;

            // An action other than "list" or "change" writes an empty body.
            string action = DTRequest.GetString("action").ToLower();

            switch(action)
            {
                case "list":
                    List();
                    break;
                case "change":
                    Change();
                    break;
            }
        }

        public void List()
        {
            // Page defaults to 1 and size to 50 when the parameters are absent. The status filters
            // pass through as raw strings for the service to interpret.
            int pageIndex = DTRequest.GetInt("page", 1);
            int pageSize = DTRequest.GetInt("limit", 50);
            string serchKwd = DTRequest.GetString("searchKwd");
            string handleStatus = DTRequest.GetString("handleStatus");
            string orderCancelStatus = DTRequest.GetString("orderCancelStatus");

            VirtualMobileALiService virtualMobileALiService = new VirtualMobileALiService();

            // The service fills totalCount through the out parameter, and it becomes dataCount for
            // paging.
            var logs = virtualMobileALiService.ViolationList(pageIndex, pageSize, serchKwd, handleStatus, orderCancelStatus, out int totalCount);

            TableResult tableResult = new TableResult();
            
            tableResult.data = logs;
            tableResult.code = 0;
            tableResult.dataCount = totalCount;
            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }

        public void Change()
        {
            var vid = DTRequest.GetString("vid");

            VirtualMobileALiService virtualMobileALiService = new VirtualMobileALiService();

            // Clears the record identified by vid, with a fixed note. The boolean result maps to
            // code 0 with a success message, or to code 500 with a failure message.
            var resut = virtualMobileALiService.ChangeViolation(vid, "人工消除记录");

            TableResult tableResult = new TableResult();

            tableResult.data = null;
            tableResult.code = resut ? 0 : 500;
            tableResult.dataCount = 0;
            tableResult.msg = resut ? "操作成功" : "操作失败";

            this._context.Response.Write(tableResult.ToJson());
        }
		

        /// <summary>
        /// False so each request gets its own instance, because the request context is held in a
        /// field.
        /// </summary>
        public bool IsReusable
        {
            get
            {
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

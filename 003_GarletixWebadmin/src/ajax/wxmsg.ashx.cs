/*
 * Admin endpoint for messages read through WxService. "list" fetches one page plus the total and
 * reshapes each message for the table. "change" updates the clothes check status of an order
 * through WorkClothesService and reports "ok". Both actions sit behind the same manager login
 * check as the other handlers.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Service;
using Garletix.Content.ResponseModel;
using System.Collections.Generic;
using Garletix.Content.Service.Ext;
using Garletix.Content.Model.Ext;
using Garletix.Content.Model;

namespace Garletix.Web.admin.ajax
{
    /// <summary>
    /// wxmsg 的摘要说明
    /// </summary>
    public class wxmsg : IHttpHandler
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
            int totalCount;
            // Page defaults to 1 and size to 50. The service fills totalCount for paging.
            var datalist = new WxService().GetWxMessageList(DTRequest.GetInt("page", 1), DTRequest.GetInt("limit", 50),out totalCount);

            TableResult tableResult = new TableResult();

            // Copies only the fields the table shows, keeping CreateDate as returned and
            // formatting CreateTime to the second. ToList runs the projection before
            // serialization.
            tableResult.data =  datalist.Select(t => new {
                Message = t.Message,
                CreateDate = t.CreateDate,
                CreateTime = t.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                FromUserName = t.FromUserName,
                Reply = t.Reply
            }).ToList();

            tableResult.code = 0;
            tableResult.dataCount = totalCount;
            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }

        public void Change()
        {
             
            // Passes orderNo and reviewStatus (default 0) to WorkClothesService.ChangeCheckStatus,
            // then replies code 0 "ok" without reading a result.
            new WorkClothesService().ChangeCheckStatus(DTRequest.GetString("orderNo"), DTRequest.GetInt("reviewStatus",0));

            TableResult tableResult = new TableResult();           

            tableResult.data = null;

            tableResult.code = 0;

            tableResult.dataCount = 0;

            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }


        /// <summary>
        /// False so the field holding the request context is never shared across requests.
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

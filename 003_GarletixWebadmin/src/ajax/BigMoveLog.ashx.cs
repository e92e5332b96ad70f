/*
 * Serves the admin page for big-move log records as an AJAX handler. A logged-in manager's request
 * is routed by its action parameter. "list" returns one page of records as JSON, and "handle"
 * marks one record handled and stores a result note. ProcessRequest stores the context in _context
 * before dispatch, and both actions write their JSON through it, so they work only when reached
 * through ProcessRequest. List also reports, for each record, whether its mobile number belongs to
 * a worker or a business account.
 */
using System;
using System.Linq;
using System.Web;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Content.Filter;
using Garletix.Content;
using System.Collections.Generic;
namespace Garletix.Web.admin.ajax
{
    /// <summary>
    /// BigMoveLog 的摘要说明
    /// </summary>
    public class BigMoveLog1 : IHttpHandler
    {
        /// <summary>
        /// Set for each request by ProcessRequest. IsReusable returns false, so ASP.NET does not
        /// reuse an instance, and the field never carries over between requests.
        /// </summary>
        HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            // Without a manager session, the response is a script that sends the parent frame to
            // the login page, and no action runs.
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }
            context.Response.ContentType = "text/plain";
            _context = context;

            // ToLower makes action matching case-insensitive. An action that matches no case
            // leaves the response body empty.
            string action = DTRequest.GetString("action").ToLower();

            switch (action)
            {
                case "list":
                    this.List();
                    break;
                case "handle":
                    this.Handle();
                    break;
            }
        }

        public void List()
        {
            int total;

            // page is 1-based and feeds the OFFSET below. For example, page 3 with limit 20 gives
            // Start 40, which is rows 41 to 60 in newest-first order.
            int page = DTRequest.GetQueryInt("page");
            int limit = DTRequest.GetQueryInt("limit");
            string searchKwd = DTRequest.GetQueryString("searchKwd");
            string handleStatus = DTRequest.GetQueryString("handleStatus");


            List<String> sqlWhere = new List<string>();
            // '1=1' lets every optional filter be joined with ' and '. With both filters set, the
            // clause becomes '1=1 and Mobile=@Mobile and IsHandle=@IsHandle'.
            sqlWhere.Add("1=1");

            if (!String.IsNullOrWhiteSpace(searchKwd)) { sqlWhere.Add("Mobile=@Mobile"); }
            if (!String.IsNullOrWhiteSpace(handleStatus)) { sqlWhere.Add("IsHandle=@IsHandle"); }
            string where = String.Join(" and ", sqlWhere);

            // The count uses the same clause as the page query, so dataCount is the total over all
            // pages. Parameters the clause does not use are still passed. A non-blank handleStatus
            // must parse with Boolean.Parse, such as 'true' or 'False'.
            total = DbHelper.CurrentDb.ExecuteScalar<int>($"select count(*) from [BigMoveLog] where {where}", new { Mobile = searchKwd, IsHandle = !String.IsNullOrWhiteSpace(handleStatus) ? Boolean.Parse(handleStatus) : false });
            var list = DbHelper.CurrentDb.Fetch<Content.Model.BigMoveLog>($"select * from [BigMoveLog] where {where} order by createTime desc Offset @Start Rows Fetch First @Limit Rows Only",
                new
                {
                    Start = (page - 1) * limit,
                    Limit = limit,
                    Mobile = searchKwd,
                    IsHandle = !String.IsNullOrWhiteSpace(handleStatus) ? Boolean.Parse(handleStatus) : false
                });
            var mobiles=list.Select(t => t.Mobile).ToList();

            // Only the numbers on this page are looked up. IsWorker and IsBusiness come out true
            // when the mobile appears in the tel column of UserWorker or UserBusiness
            // respectively.
            var workerList = DbHelper.CurrentDb.Fetch<String>("select tel from UserWorker where tel in (@tels)", new { tels = mobiles });
            var businessList = DbHelper.CurrentDb.Fetch<String>("select tel from UserBusiness where tel in (@tels)", new { tels = mobiles });


            List<object> _list = (from t in list select new { id = t.Id, t.Mobile, t.Name, t.IsHandle, t.HandlerResult, t.City, t.Company,t.Content, createTime=t.CreateTime.ToString("yyyy-MM-dd HH:mm"), IsWorker=workerList.Contains(t.Mobile), IsBusiness = businessList.Contains(t.Mobile) }).ToList<object>();
            var tableResult = new TableResult
            {
                data = _list,
                code = 0,
                dataCount = total,
                msg = "ok"

            };
            _context.Response.Write(tableResult.ToJson());

        }
        public void Handle()
        {

            int id = DTRequest.GetFormIntValue("id");
            string result = DTRequest.GetFormString("result");

            var log = DbHelper.CurrentDb.FirstOrDefault<Content.Model.BigMoveLog>("select * from BigMoveLog where id=@id", new
            {
                id = id,

            });
            // Each call overwrites HandlerResult, so a record already handled can be handled again
            // with a new note.
            log.HandlerResult = result;
            log.IsHandle = true;

            DbHelper.CurrentDb.Save(log);


            var tableResult = new TableResult
            {
                data = null,
                code = 0,
                dataCount = 0,
                msg = "ok"

            };
            _context.Response.Write(tableResult.ToJson());

        }
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// JSON envelope for both actions. code 0 means success, and dataCount holds the total
        /// matching rows for List and 0 for Handle.
        /// </summary>
        private class TableResult
        {
            public int code { get; set; }
            public string msg { get; set; }
            public int dataCount { get; set; }
            public object data { get; set; }
        }
    }
}

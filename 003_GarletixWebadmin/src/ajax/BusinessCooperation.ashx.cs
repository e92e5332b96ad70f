/*
 * Backs the admin page for business cooperation requests. After the manager-session check, the
 * action parameter sends the request to one of two actions. List pages through the requests with
 * optional mobile, handled-state and type filters. Handle stores a result note and flags one
 * request as handled. _context is assigned in ProcessRequest before either action runs, and both
 * write their JSON reply through it. Each listed row also reports whether its mobile number is
 * registered in UserWorker or UserBusiness.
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
    /// BusinessCooperation 的摘要说明
    /// </summary>
    public class BusinessCooperation : IHttpHandler
    {
        /// <summary>
        /// Assigned per request in ProcessRequest. Because IsReusable is false, an instance serves
        /// one request only.
        /// </summary>
        HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            // A request without a manager session gets a script that redirects the parent frame to
            // the login page, and no action runs.
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }
            context.Response.ContentType = "text/plain";
            _context = context;

            // The action is lowercased before matching. Anything other than list or handle
            // produces an empty body.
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

            // page counts from 1. For example, page 2 with limit 10 skips 10 rows and returns rows
            // 11 to 20.
            int page = DTRequest.GetQueryInt("page");
            int limit = DTRequest.GetQueryInt("limit");
            string searchKwd = DTRequest.GetQueryString("searchKwd");
            string handleStatus = DTRequest.GetQueryString("handleStatus");
            string selType = DTRequest.GetQueryString("selType");

            List<String> sqlWhere = new List<string>();
            // The constant '1=1' lets each optional condition be appended with ' and '. With all
            // three filters set, the clause is '1=1 and Mobile=@Mobile and IsHandler=@IsHandler
            // and Type=@Type'.
            sqlWhere.Add("1=1");

            if (!String.IsNullOrWhiteSpace(searchKwd)) { sqlWhere.Add("Mobile=@Mobile"); }
            // The handled flag is named IsHandler in this table, and the parameter name follows
            // it.
            if (!String.IsNullOrWhiteSpace(handleStatus)) { sqlWhere.Add("IsHandler=@IsHandler"); }
            // selType is compared as the exact string given, with no conversion.
            if (!String.IsNullOrWhiteSpace(selType)) { sqlWhere.Add("Type=@Type"); }
            string where = String.Join(" and ", sqlWhere);

            // The count shares the clause with the page query, so dataCount is the total across
            // all pages. All three parameters are passed whether or not the clause uses them. A
            // non-blank handleStatus must be accepted by Boolean.Parse, for example 'true' or
            // 'false'.
            total = DbHelper.CurrentDb.ExecuteScalar<int>($"select count(*) from [BusinessCooperation] where {where}", new { Mobile = searchKwd, IsHandler = !String.IsNullOrWhiteSpace(handleStatus) ? Boolean.Parse(handleStatus) : false, Type = selType });
            var list = DbHelper.CurrentDb.Fetch<Content.Model.BusinessCooperation>($"select * from [BusinessCooperation] where {where} order by createTime desc Offset @Start Rows Fetch First @Limit Rows Only",
                new
                {
                    Start = (page - 1) * limit,
                    Limit = limit,
                    Mobile = searchKwd,
                    IsHandler = !String.IsNullOrWhiteSpace(handleStatus) ? Boolean.Parse(handleStatus) : false,
                    Type = selType
                });
            var mobiles = list.Select(t => t.Mobile).ToList();

            // Only this page's mobile numbers are checked. The rows found decide IsWorker and
            // IsBusiness for each listed entry.
            var workerList = DbHelper.CurrentDb.Fetch<String>("select tel from UserWorker where tel in (@tels)", new { tels = mobiles });
            var businessList = DbHelper.CurrentDb.Fetch<String>("select tel from UserBusiness where tel in (@tels)", new { tels = mobiles });


            List<object> _list = (from t in list select new { id = t.Id, t.Mobile, t.Name, t.IsHandler, t.HandlerResult, t.City, t.Type, t.Content, createTime=t.CreateTime.ToString("yyyy-MM-dd HH:mm"),IsWorker= workerList.Contains(t.Mobile), IsBusiness = businessList.Contains(t.Mobile) }).ToList<object>();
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

            var log = DbHelper.CurrentDb.FirstOrDefault<Content.Model.BusinessCooperation>("select * from BusinessCooperation where id=@id", new
            {
                id = id,

            });
            // Handling can be repeated. Each call sets the flag again and replaces the earlier
            // result note.
            log.IsHandler = true;
            log.HandlerResult = result;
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
        /// Reply shape for both actions. code 0 signals success, and dataCount is the filtered
        /// total for List and 0 for Handle.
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

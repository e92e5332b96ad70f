/*
 * Lets an admin page through Im_Reports entries and record a reply to one of them, dispatched by
 * an action parameter after a manager login check. The list turns each report's ReasonId into text
 * from Im_ReportReasons, splits its image list and formats its time before returning it. Handling
 * loads one report by id, stores the reply text and marks it replied. Answers are TableResult
 * objects serialized with ToJson, through the HttpContext kept in a field.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Web.admin.cyvaria.im
{
    public partial class Reports : System.Web.UI.Page, System.Web.IHttpHandler
    {
        private HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
            }
            else
            {
                context.Response.ContentType = "text/plain";
                _context = context;
                string action = DTRequest.GetString("action").ToLower();
                switch (action)
                {
                    case "list":
                        List(); break;
                    case "handle":
                        Handle(); break;
                    default:
                        break;
                }
            }
        }

        public void List()
        {
            int page = DTRequest.GetQueryInt("page");
            int limit = DTRequest.GetQueryInt("limit");
            string searchKwd = DTRequest.GetQueryString("searchKwd");
            string handleStatus = DTRequest.GetQueryString("handleStatus");
            List<string> sqlWhere = new List<string>();
            sqlWhere.Add("1=1");
            // searchKwd must match OrderNo exactly, and handleStatus is parsed with bool.Parse
            // into IsReply. When handleStatus is empty the IsReply parameter is still set to false
            // but no clause uses it, and a value other than true or false throws.
            if (!string.IsNullOrWhiteSpace(searchKwd))
            {
                sqlWhere.Add("OrderNo=@OrderNo");
            }
            if (!string.IsNullOrWhiteSpace(handleStatus))
            {
                sqlWhere.Add("IsReply=@IsReply");
            }
            string sqlWhereStr = string.Join(" and ", sqlWhere);
            int dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [Im_Reports] where " + sqlWhereStr, new { OrderNo = searchKwd, IsReply = string.IsNullOrWhiteSpace(handleStatus)?false:bool.Parse(handleStatus) });
            List<Im_Reports> list = DbHelper.CurrentDb.Fetch<Im_Reports>("select * from [Im_Reports] where " + sqlWhereStr + " order by createTime desc Offset @Start Rows Fetch First @Limit Rows Only", new { Start = ((page - 1) * limit), Limit = limit, OrderNo = searchKwd, IsReply = string.IsNullOrWhiteSpace(handleStatus) ? false : bool.Parse(handleStatus) });

            // All reasons are loaded in one query, then matched to each report in memory.
            IEnumerable<Im_ReportReasons> ressonList= DbHelper.CurrentDb.Query<Im_ReportReasons>("select id,Content from Im_ReportReasons");

            // Each report becomes an anonymous object: ReasonId 0 gets the fixed label without a
            // lookup, an id with no matching reason gives null, the time is cut to minutes, and
            // splitting Imgs on commas with empty parts dropped turns a,,b into two entries.
            var data = list.Select(t => new
            {
                Id = t.Id,
                IsReply = t.IsReply,
                Reply = t.Reply,
                Content = t.Content,
                Reason = t.ReasonId == 0 ? "其他" : ressonList.Where(r => r.Id == t.ReasonId).Select(r => r.Content).FirstOrDefault(),
                CreateTime = t.CreateTime.ToString("yyyy-MM-dd HH:mm"),
                Imgs = t.Imgs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries),
                UserType = t.UserType,
                OrderNo = t.OrderNo
            }).ToList();

            TableResult returnObj = new TableResult()
            {
                data = data,
                code = 0,
                dataCount = dataCount,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void Handle()
        {
            int id = DTRequest.GetFormIntValue("id");
            string result = DTRequest.GetFormString("result");
            // The report is loaded by id, given the reply text and marked replied, then Save
            // writes the whole row back.
            var info = DbHelper.CurrentDb.FirstOrDefault<Im_Reports>("select * from Im_Reports where id=@id", new { id = id });
            info.Reply = result;
            info.IsReply = true;
            DbHelper.CurrentDb.Save(info);
            TableResult returnObj = new TableResult()
            {
                data = null,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        /// <summary>
        /// False means a new instance per request, so _context belongs to one request only.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing on load; all the work happens in ProcessRequest.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        class TableResult
        {
            public int code { get; set; }
            public string msg { get; set; }
            public int dataCount { get; set; }
            public object data { get; set; }
        }
    }
}

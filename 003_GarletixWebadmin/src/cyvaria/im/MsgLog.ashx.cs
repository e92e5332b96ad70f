/*
 * Serves JSON for the admin chat-log screens. After the login check, ProcessRequest stores the
 * context in _context and dispatches on the action parameter to GroupList, MsgList or CovInfo,
 * each of which writes one TableResult via ToJson. GroupList pages Im_Group rows, optionally
 * narrowed to one order number, and attaches the shipper and workers whose ids appear in each
 * group's UserIds. MsgList and CovInfo pass their parameters to ImService and return its result
 * unchanged.
 */
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Garletix.Web.admin.cyvaria.im
{
    /// <summary>
    /// MsgLog1 的摘要说明
    /// </summary>
    public class MsgLog1 : IHttpHandler
    {
        /// <summary>
        /// Set per request in ProcessRequest before dispatch, and read by every action method to
        /// write its output.
        /// </summary>
        HttpContext _context;

        class TableResult
        {
            public int code { get; set; }

            public string msg { get; set; }

            public int dataCount { get; set; }

            public object data { get; set; }
        }

        /// <summary>
        /// A caller with no logged-in manager gets a script that sends the parent frame to the
        /// login page, and no action runs.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }

            context.Response.ContentType = "text/plain";
            _context = context;
            // ToLower makes the match case-insensitive, and an unknown action leaves the response
            // empty.
            var action = DTRequest.GetString("action").ToLower();
            switch (action)
            {
                case "grouplist":
                    GroupList();
                    break;
                case "msglist":
                    MsgList();
                    break;
                case "covinfo":
                    CovInfo();
                    break;

            }
        }

        public void GroupList()
        {
            int page = DTRequest.GetQueryInt("page"),
                limit = DTRequest.GetQueryInt("limit");
            var searchKwd = DTRequest.GetQueryString("searchKwd");

            // The conditions are joined with "and". The constant 1=1 keeps the WHERE clause valid
            // when no keyword is given, and the keyword matches only an exact OrderNo, passed as a
            // parameter.
            var sql = new List<string>();
            sql.Add("1=1");
            if (!string.IsNullOrWhiteSpace(searchKwd))
            {
                sql.Add("OrderNo=@OrderNo");
            }

            var whereSql = string.Join(" and ", sql);

            // The count uses the same WHERE clause, so dataCount is the total number of matches,
            // not the size of the page.
            var dataCount = DbHelper.CurrentDb.ExecuteScalar<int>(
                $"select count(*) from [Im_Group] where {whereSql}",
                new { OrderNo = searchKwd });

            // Offset/fetch paging with the highest Id first. For example, page 3 with limit 20
            // skips 40 rows and returns rows 41 to 60.
            var dataList = DbHelper.CurrentDb.Fetch<Im_Group>(
                 $"select * from [Im_Group] where {whereSql} order by Id desc Offset @Start Rows Fetch First @Limit Rows Only",
                 new { Start = (page - 1) * limit, Limit = limit, OrderNo = searchKwd });

            // An empty page returns null data but still reports the total count.
            if (!dataList.Any())
            {
                var rr = new TableResult { data = null, code = 0, dataCount = dataCount, msg = "ok" };
                _context.Response.Write(rr.ToJson());
                return;
            }

            var imService = new ImService();

            // UserIds is a comma-separated list. Each entry is passed through clearUserId and
            // blanks are dropped, then the ids from every group on the page go into one shipper
            // lookup and one worker lookup.
            var userIds = dataList.SelectMany(t => t.UserIds.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(u => imService.clearUserId(u))).Where(t => !string.IsNullOrWhiteSpace(t)).ToArray();
            var shipperList = new UserShipperService().GetById(userIds);
            var workerList = new UserWorkerService().GetById(userIds);

            // Members are matched by checking whether each lower-cased id appears as a substring
            // of the raw UserIds text. Only the first matching shipper is kept, while every
            // matching worker is listed.
            var data = dataList.Select(t => new
            {
                t.Id,
                CreateTime = t.CreateTime.ToString("yyyy-MM-dd HH:mm"),
                t.OrderNo,
                t.GroupId,
                t.IsOver,
                Shipper = shipperList.Where(s => t.UserIds.Contains(s.id.ToString().ToLower())).FirstOrDefault(),
                Workers = workerList.Where(w => t.UserIds.Contains(w.id.ToString().ToLower())).ToList()
            }).ToList();

            var r = new TableResult { data = data, code = 0, dataCount = dataCount, msg = "ok" };
            _context.Response.Write(r.ToJson());
        }

        public void CovInfo()
        {
            // The orderNo query value goes directly to ConversationInfo, and its result is
            // returned as data.
            var r = new TableResult
            {
                data = new ImService().ConversationInfo(DTRequest.GetQueryString("orderNo")),
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(r.ToJson());
        }

        public void MsgList()
        {
            // Unlike GroupList, this action reads paging and groupId from the posted form. It
            // leaves dataCount at 0 because paging happens inside ImService.MsgList.
            int page = DTRequest.GetFormIntValue("page"),
                limit = DTRequest.GetFormIntValue("limit");

            var groupId = DTRequest.GetFormString("groupId");

            var data = new ImService().MsgList(groupId, page, limit);

            var r = new TableResult { data = data, code = 0, dataCount = 0, msg = "ok" };
            _context.Response.Write(r.ToJson());
        }

        /// <summary>
        /// Returning false gives every request its own handler, so requests never share _context.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }

}

/*
 * Admin endpoint for user messages stored in [UserDialog]. "list" pages the rows newest first,
 * optionally filtered by mobile number and handled state. "handle" stores a reply on one message
 * and marks it handled. The count and page queries share one filter string, so the total and the
 * rows apply the same conditions.
 */
using System;
using System.Text;
using System.Web;
using Garletix.Common;
using Garletix.Content.Model.Ext;
using Garletix.Content.ResponseModel;
using Garletix.Content.Service;
using Garletix.Repository;
using Garletix.Content;
using Garletix.Content.Model;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Web.admin.ajax
{
    /// <summary>
    /// UserDialog 的摘要说明
    /// </summary>
    public class UserDialog : IHttpHandler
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
                case "handle":
                    Handle();
                    break;
            }
        }

        public void List()
        {
            int dataCount;

            var pageIndex = DTRequest.GetQueryInt("page");
            var pageSize = DTRequest.GetQueryInt("limit");
            var searchKwd = DTRequest.GetQueryString("searchKwd");
            var handleStatus = DTRequest.GetQueryString("handleStatus");

            List<string> wheres = new List<string>();

            // An always-true first term lets the optional filters be joined with " and " even when
            // none are set.
            wheres.Add("1=1");

            if(!string.IsNullOrWhiteSpace(searchKwd))
            {
                wheres.Add("UserMobile=@UserMobile");
            }

            if (!string.IsNullOrWhiteSpace(handleStatus))
            {
                wheres.Add("IsHandle=@IsHandle");
            }


            var whereStr = string.Join(" and ", wheres);

            // handleStatus goes through Boolean.Parse, which accepts only "true" or "false" in any
            // case and throws on other text. When handleStatus is empty, false is passed but the
            // SQL never references it.
            dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [UserDialog] where " + whereStr, new { UserMobile = searchKwd, IsHandle = (!string.IsNullOrWhiteSpace(handleStatus)) ? Boolean.Parse(handleStatus) : false });

            // Start is (page - 1) * limit; for example, page 2 with limit 20 skips 20 rows and
            // fetches the next 20.
            var result = DbHelper.CurrentDb.Fetch<Content.Model.UserDialog>("select * from [UserDialog] where " + whereStr + " order by createTime desc Offset @Start Rows Fetch First @Limit Rows Only", 
                new 
                {
                    Start = ((pageIndex - 1) * (pageSize)),
                    Limit = pageSize,
                    UserMobile = searchKwd,
                    IsHandle = (!string.IsNullOrWhiteSpace(handleStatus)) ? Boolean.Parse(handleStatus) : false
                });

            var dataList = result.Select(t => new
            {
                Id = t.Id,
                UserMobile = t.UserMobile,
                IsHandle = t.IsHandle,
                HandleResult = t.HandleResult,
                Title = t.Title,
                Content = t.Content,
                CreateTime = t.CreateTime.ToString("yyyy-MM-dd HH:mm")
            }).ToList();


            TableResult tableResult = new TableResult();

            tableResult.data = dataList;

            tableResult.code = 0;

            tableResult.dataCount = dataCount;

            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }

        public void Handle()
        {
            var id = DTRequest.GetFormIntValue("id");
            var result = DTRequest.GetFormString("result");

            // Expects id to match an existing row. The loaded record gets the reply text and the
            // handled flag, then is saved back.
            var m = DbHelper.CurrentDb.FirstOrDefault<Content.Model.UserDialog>("select * from UserDialog where id=@id", new { id = id });

            m.HandleResult = result;
            m.IsHandle = true;
            DbHelper.CurrentDb.Save(m);

            TableResult tableResult = new TableResult();

            tableResult.data = null;

            tableResult.code = 0;

            tableResult.dataCount = 0;

            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }

        /// <summary>
        /// False because the request context lives in an instance field, so instances are not
        /// shared between requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The response envelope: code 0 with "ok" for both actions, the paging total in dataCount,
        /// and the rows in data.
        /// </summary>
        private class TableResult
        {
            public int code { get; set; }
            public string msg { get; set; }

            public int dataCount { get; set; }

            public Object data { get; set; }
        }
    }
}

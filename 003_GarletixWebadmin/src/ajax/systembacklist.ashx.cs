/*
 * Toggles a mobile number on the system blacklist from the admin pages. If SystemBlackList already
 * holds the number, its rows are deleted. Otherwise a row is inserted, and if a worker has that
 * phone, the worker's cached login entries in Redis are removed so the current session stops
 * working. ProcessRequest checks for a manager session and dispatches only the 'change' action.
 */
using System;
using System.Linq;
using System.Web;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Content.Filter;
using Garletix.Content;
using Garletix.Content.Service;
using Garletix.Common.Redis;

namespace Garletix.Web.admin.ajax
{
    /// <summary>
    /// systembacklist 的摘要说明
    /// </summary>
    public class systembacklist : IHttpHandler
    {
        /// <summary>
        /// Set for each request by ProcessRequest, and read by Change to write the reply.
        /// </summary>
        HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            if (ManagerUtils.GetCurrentUser() == null)
            {
                // Without a manager session, the parent frame is sent to the login page and the
                // toggle is skipped.
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }
            context.Response.ContentType = "text/plain";
            _context = context;

            string action = DTRequest.GetString("action").ToLower();

            switch (action)
            {
                case "change":
                    this.Change();
                    break;
            }
        }

        public void Change()
        {
            // The number comes from the query string. The reply is identical in both directions,
            // so it does not tell the caller whether the number was added or removed.
            string tel = DTRequest.GetQueryString("mobile");

            var oldmodel = DbHelper.CurrentDb.FirstOrDefault< SystemBlackList>("select * from SystemBlackList where Mobile=@Mobile", new { Mobile =tel });
            if (oldmodel != null)
            {
                // The delete removes every row carrying this mobile, not only the one found above.
                DbHelper.CurrentDb.Execute("delete from SystemBlackList where Mobile=@Mobile", new { Mobile = tel });
            }
            else
            {
                DbHelper.CurrentDb.Insert("SystemBlackList", "Id", new Content.Model.SystemBlackList { Mobile=tel,CreateTime=DateTime.Now });
                //司机端token失效
                UserWorker userworker = new UserWorkerService().GetByTel(tel);
                if (userworker != null)
                {
                    // User type 3 is used both here and in the token lookup below. The uuid key is
                    // cleared by worker id, and the other two keys are cleared by token string.
                    RedisHelper.Remove(string.Format("token_uuid:{0}_{1}", userworker.id, 3));

                    LoginToken token = new LoginTokenService().GetToken(userworker.id.ToString(), 3);

                    // When no stored token exists, only the uuid key above is removed.
                    if (token != null)
                    {
                        RedisHelper.Remove("token_userid:" + token.token);
                        RedisHelper.Remove(string.Format("token_logintoken:{0}_{1}", token.token, token.userType));
                    }
                }
            }

            var tableResult = new TableResult
            {
                data = true,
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

        private class TableResult
        {
            public int code { get; set; }
            public string msg { get; set; }
            public int dataCount { get; set; }
            public object data { get; set; }
        }
    }
}

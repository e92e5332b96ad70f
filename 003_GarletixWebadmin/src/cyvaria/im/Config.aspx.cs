/*
 * Reads and updates the settings row in Im_Config and manages Im_QuickReply entries, dispatched by
 * an action parameter once a manager is confirmed logged in. Info and Update both take the first
 * row the settings query returns, so Update changes that same row in place and writes it back with
 * Save. Quick replies can be paged with optional UserType and OrderStatus filters, added already
 * enabled, switched on or off, and deleted by id. Each listed action answers with a TableResult
 * serialized with ToJson, through the HttpContext held in a field for the request.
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
    public partial class Config : System.Web.UI.Page, System.Web.IHttpHandler
    {
        private HttpContext _context;
        /// <summary>
        /// Without a current manager, a script sends the parent window to the login page and
        /// Response.End stops the request; action names are lower-cased, and an unmatched one
        /// reaches the empty default and writes nothing.
        /// </summary>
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
                    case "info":
                        Info(); break;
                    case "update":
                        Update(); break;
                    case "replylist":
                        ReplyList(); break;
                    case "addreply":
                        AddReply(); break;
                    case "changereplystatus":
                        ChangeReplystatus(); break;
                    case "delreply":
                        DelReply(); break;
                    default:
                        break;
                }
            }
        }

        public void Info()
        {
            // With no where or order by, this returns the first row the table yields, which is
            // also the row Update edits.
            var info = DbHelper.CurrentDb.FirstOrDefault<Im_Config>("select * from [Im_Config] ");
            TableResult returnObj = new TableResult()
            {
                data = info,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void Update()
        {
            var info = DbHelper.CurrentDb.FirstOrDefault<Im_Config>("select * from [Im_Config] ");
            // Each field is parsed from the request: bool.Parse accepts true or false in any
            // letter case and int.Parse a whole number, while OpenCitys is stored as the raw
            // string. Any other value, including an empty one, throws before Save, so the row
            // stays unchanged.
            info.IsEnable = bool.Parse(DTRequest.GetString("IsEnable"));
            info.EnableCitys = bool.Parse(DTRequest.GetString("EnableCitys"));
            info.OpenCitys = DTRequest.GetString("OpenCitys");
            info.IsRateLimit = bool.Parse(DTRequest.GetString("IsRateLimit"));
            info.AllMessageCount = int.Parse(DTRequest.GetString("AllMessageCount"));
            info.TimeWindow = int.Parse(DTRequest.GetString("TimeWindow"));
            info.TimeMaxMessageCount = int.Parse(DTRequest.GetString("TimeMaxMessageCount"));
            // Save writes back the object loaded with select *, so columns not set above keep
            // their stored values.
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

        public void ReplyList()
        {
            int page = DTRequest.GetQueryInt("page");
            int limit = DTRequest.GetQueryInt("limit");
            string userType = DTRequest.GetQueryString("userType");
            string orderStatus = DTRequest.GetQueryString("orderStatus");
            // Filters are added only for non-empty values and passed as parameters; the page is
            // sorted by UserType, then OrderStatus, then Sort, all ascending, and dataCount counts
            // every match.
            List<string> sqlWhere = new List<string>();
            sqlWhere.Add("1=1");
            if (!string.IsNullOrWhiteSpace(userType))
            {
                sqlWhere.Add("UserType=@UserType");
            }
            if (!string.IsNullOrWhiteSpace(orderStatus))
            {
                sqlWhere.Add("OrderStatus=@OrderStatus");
            }
            string sqlWhereStr = string.Join(" and ", sqlWhere);
            int dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [Im_QuickReply] where " + sqlWhereStr, new { UserType = userType, OrderStatus = orderStatus });
            List<Im_QuickReply> data = DbHelper.CurrentDb.Fetch<Im_QuickReply>("select * from [Im_QuickReply] where " + sqlWhereStr + " order by Usertype asc,OrderStatus asc,Sort asc Offset @Start Rows Fetch First @Limit Rows Only", new { Start = ((page - 1) * limit), Limit = limit, UserType = userType, OrderStatus = orderStatus });
            TableResult returnObj = new TableResult()
            {
                data = data,
                code = 0,
                dataCount = dataCount,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void AddReply()
        {
            // A new reply always starts enabled and stamped with the current server time, while
            // UserType, OrderStatus and Sort come from form integers.
            int userType = DTRequest.GetFormInt("UserType");
            int orderStatus = DTRequest.GetFormInt("OrderStatus");
            string content = DTRequest.GetFormString("Content");
            int sort = DTRequest.GetFormInt("Sort");
            Im_QuickReply model = new Im_QuickReply()
            {
                Content = content,
                CreateTime = DateTime.Now,
                IsEnable = true,
                OrderStatus = orderStatus,
                Sort = sort,
                UserType = userType
            };
            DbHelper.CurrentDb.Insert(model);
            TableResult returnObj = new TableResult()
            {
                data = null,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void ChangeReplystatus()
        {
            int id = DTRequest.GetFormInt("id");
            int enable = DTRequest.GetFormInt("enable");
            // The integer from the enable field is written to IsEnable as received, for the row
            // with the given id.
            DbHelper.CurrentDb.Execute("update Im_QuickReply set IsEnable=@IsEnable where Id=@id", new { IsEnable = enable, id = id });
            TableResult returnObj = new TableResult()
            {
                data = null,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void DelReply()
        {
            int id = DTRequest.GetFormInt("id");
            // Deletes the quick reply by id; the answer is ok whether or not a row matched,
            // because the affected count is never checked.
            DbHelper.CurrentDb.Execute("delete from Im_QuickReply where Id=@id", new { id = id });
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
        /// False gives each request its own instance, so _context is never shared.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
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

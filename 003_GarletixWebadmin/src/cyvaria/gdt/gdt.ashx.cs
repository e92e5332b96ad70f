/*
 * Serves admin JSON about users recorded in GdtUser and their orders, once a manager is confirmed
 * logged in. An action parameter selects a paged user list enriched with per-user order totals and
 * phone numbers, one set of order totals across all users matching the same filters, or a paged
 * order list for one phone number. The user list and the totals build their GdtUser filter the
 * same way, from an optional IsNewUser value and an optional date range. Each result goes out as a
 * TableResult serialized with ToJson, through the HttpContext held in a field for the request.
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

namespace Garletix.Web.admin.cyvaria.gdt
{
    public class gdt : System.Web.IHttpHandler
    {
        private HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            // Without a current manager, a script sending the parent window to the login page is
            // written and Response.End stops the request; otherwise actions are matched after
            // lower-casing, and an unknown one writes nothing.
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
                    case "userlist":
                        UserList(); break;
                    case "statics":
                        statics(); break;
                    case "orderlist":
                        OrderList(); break;
                }
            }
        }

        public void UserList()
        {
            int page = DTRequest.GetQueryInt("page");
            int limit = DTRequest.GetQueryInt("limit");
            // The -1 passed as fallback means no IsNewUser filter; any value of 0 or more is
            // written into the clause as a number.
            int isNewUser = DTRequest.GetQueryInt("isNewUser", -1);
            string startDate = DTRequest.GetQueryString("startDate");
            string endDate = DTRequest.GetQueryString("endDate");

            List<ResultModel> listRes = new List<ResultModel>();

            List<string> sqlWhere = new List<string>();
            sqlWhere.Add("1=1");
            if (isNewUser > -1)
            {
                sqlWhere.Add(string.Format("IsNewUser={0}", isNewUser));
            }

            string endDateNext = string.Empty;
            if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate))
            {
                // The date filter applies only when both ends are given. The end day is moved one
                // day on and compared with <, so an end day of the 5th becomes midnight of the 6th
                // and every time on the 5th matches; an end date DateTime.Parse cannot read throws
                // before any query runs.
                endDateNext = DateTime.Parse(endDate).AddDays(1).ToString("yyyy-MM-dd");
                sqlWhere.Add("createTime >=@StartDate and createTime < @EndDate");
            }

            string sqlWhereStr = string.Join(" and ", sqlWhere);
            int dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from GdtUser where " + sqlWhereStr, new { StartDate = startDate, EndDate = endDateNext });
            // Users are paged newest first, so page 2 with limit 10 skips 10 rows; dataCount above
            // counts all matching users, not just this page.
            List<GdtUser> data = DbHelper.CurrentDb.Query<GdtUser>("select * from GdtUser where " + sqlWhereStr + " order by CreateTime desc Offset @Start Rows Fetch First @Limit Rows Only", new { Start = ((page - 1) * limit), Limit = limit, StartDate = startDate, EndDate = endDateNext }).ToList();

            if (data.Count > 0)
            {
                // Both lookups fetch data for all of the page's user ids in one query each. In the
                // aggregate, count(iif(...,1,null)) counts only orders whose status is in the
                // listed set because count skips nulls, and sum(iif(...,totalAmount,0)) adds zero
                // for the rest, so the Complete columns are a subset of the overall ones.
                var orderResList = DbHelper.CurrentDb.Query<ResultModel>("select shipperId as UserId,count(*) as OrderCount,sum(totalAmount) as OrderAmount,count(iif(status in (11000,11200,20700,20800,30700,30800),1,null)) as CompleteOrderCount,sum(iif(status in (11000,11200,20700,20800,30700,30800),totalAmount,0)) as CompleteOrderAmount from [order] where shipperid in (@userIds) group by shipperId", new { userIds = data.Select(t => t.UserId).ToArray() }).ToList();
                var shipperList = DbHelper.CurrentDb.Query<UserShipper>("select id,tel,createTime from UserShipper where id in (@ids)", new { ids = data.Select(t => t.UserId).ToArray() }).ToList();
                data.ForEach(item =>
                {

                    // Results keep the order of the paged users, and a user with no orders gets a
                    // fresh ResultModel whose counts and amounts are zero.
                    var orderRes = orderResList.Where(t => t.UserId == Guid.Parse(item.UserId)).FirstOrDefault();
                    if (orderRes == null)
                    {
                        orderRes = new ResultModel();
                    }

                    // The registration time and phone come from UserShipper, not GdtUser, and are
                    // copied into the result as a formatted string and UserMobile.
                    var userInfo = shipperList.Where(t => t.id == Guid.Parse(item.UserId)).FirstOrDefault();

                    orderRes.CreateTime = userInfo.createTime.ToString("yyyy-MM-dd HH:mm:ss");
                    orderRes.UserMobile = userInfo.tel;

                    listRes.Add(orderRes);
                });

            }
            TableResult returnObj = new TableResult()
            {
                data = listRes,
                code = 0,
                dataCount = dataCount,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void OrderList()
        {
            int page = DTRequest.GetQueryInt("page");
            int limit = DTRequest.GetQueryInt("limit");
            string userMobile = DTRequest.GetQueryString("userMobile");

            // Only orders whose shipperTel equals userMobile exactly are counted and paged, newest
            // first, and each row is reduced to nine fields with createTime turned into text.
            int dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [order] where shipperTel = @shipperTel", new { shipperTel = userMobile });
            var data = DbHelper.CurrentDb.Query<Order>("select * from [order] where shipperTel = @shipperTel order by CreateTime desc Offset @Start Rows Fetch First @Limit Rows Only", new { shipperTel = userMobile, Start = ((page - 1) * limit), Limit = limit })
                .Select(t => new
                {
                    orderNo = t.orderNo,
                    OrderTypes = t.OrderTypes,
                    businessName = t.businessName,
                    createTime = t.createTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    totalAmount = t.totalAmount,
                    status = t.status,
                    cancelStatus = t.cancelStatus,
                    CancelRemarks = t.CancelRemarks,
                    areaName = t.areaName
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

        public void statics()
        {
            int isNewUser = DTRequest.GetQueryInt("isNewUser", -1);
            string startDate = DTRequest.GetQueryString("startDate");
            string endDate = DTRequest.GetQueryString("endDate");

            List<ResultModel> listRes = new List<ResultModel>();

            List<string> sqlWhere = new List<string>();
            sqlWhere.Add("1=1");
            if (isNewUser > -1)
            {
                sqlWhere.Add(string.Format("IsNewUser={0}", isNewUser));
            }

            string endDateNext = string.Empty;
            if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate))
            {
                endDateNext = DateTime.Parse(endDate).AddDays(1).ToString("yyyy-MM-dd");
                sqlWhere.Add("createTime >=@StartDate and createTime < @EndDate");
            }

            string sqlWhereStr = string.Join(" and ", sqlWhere);

            // These totals cover every order whose shipper is a GdtUser matching the filter, with
            // no paging, so one row comes back and dataCount stays 0; the subquery reuses the
            // clause and parameters built above.
            var data = DbHelper.CurrentDb.FirstOrDefault<ResultModel>("select count(*) as OrderCount,sum(totalAmount) as OrderAmount,count(iif(status in (11000,11200,20700,20800,30700,30800),1,null)) as CompleteOrderCount,sum(iif(status in (11000,11200,20700,20800,30700,30800),totalAmount,0)) as CompleteOrderAmount from [order] where shipperid in (select UserId from GdtUser where " + sqlWhereStr + ")", new { StartDate = startDate, EndDate = endDateNext });

            TableResult returnObj = new TableResult()
            {
                data = data,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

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
        /// <summary>
        /// One row of order totals: UserList fills one per user, while statics fills a single
        /// overall row in which UserId, UserMobile and CreateTime stay unset.
        /// </summary>
        class ResultModel
        {
            public Guid UserId { get; set; }
            public string UserMobile { get; set; }
            public string CreateTime { get; set; }
            public int OrderCount { get; set; }
            public decimal OrderAmount { get; set; }
            public int CompleteOrderCount { get; set; }
            public decimal CompleteOrderAmount { get; set; }
        }
    }
}

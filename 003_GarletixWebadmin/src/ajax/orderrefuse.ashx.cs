/*
 * Serves the admin list of refused orders as JSON. After a login check, the "list" action groups
 * refusal log rows by order number and pages those groups. For the orders on the page, separate
 * queries then load their logs, order details, the phone numbers of the refusing users and the
 * texts of preset reasons. These are joined in memory into one row per order, with its logs nested
 * under Children. The request context is kept in a field so the action methods can write to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Content.Service;
using System.Web.Script.Serialization;
using Garletix.Content.Model.Ext;
using Garletix.Content.ResponseModel;

namespace Garletix.Web.admin.ajax
{
    /// <summary>
    /// orderrefuse 的摘要说明
    /// </summary>
    public class orderrefuse : IHttpHandler
    {
        /// <summary>
        /// Set per request in ProcessRequest and read by List. Holding the context here is why
        /// IsReusable returns false.
        /// </summary>
        private HttpContext _context;
        public void ProcessRequest(HttpContext context)
        {
            // Without a logged-in manager, the handler writes a script that sends the parent frame
            // to the admin login page, then stops.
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
                default:
                    break;
            }
        }

        public void List()
        {
            string searchKwd = DTRequest.GetQueryString("searchKwd");
            int port = DTRequest.GetQueryInt("port");
            int pageIndex = DTRequest.GetQueryInt("page");
            int pageSize = DTRequest.GetQueryInt("limit");

            List<string> wheres = new List<string>();

            // An always-true first term, so the optional filters can be joined with " and "
            // whether or not any are added.
            wheres.Add("1=1");

            if (!String.IsNullOrEmpty(searchKwd))
            {
                wheres.Add("OrderNo=@SearchKwd");
            }

            if(port > 0)
            {
                wheres.Add("UserType=@UserType");
            }

            // Returns one row per order number, newest refusal first. Start skips whole pages:
            // page 3 with limit 10 gives Start 20 and returns groups 21 to 30. Both optional
            // parameters are always passed, but only those named in the filters are used.
            var resultList = DbHelper.CurrentDb.Query<KVResult>("select OrderNo,count(*) as ct from OrderRefuseLog where " + string.Join(" and ", wheres) + " group by OrderNo order by max(createTime) desc Offset @Start Rows Fetch First @Limit Rows Only",new
            {
                SearchKwd = searchKwd,
                UserType = port,
                Start = ((pageIndex - 1) * (pageSize)),
                Limit = pageSize
            }).ToList();

            // Returns an empty page with dataCount 0 before the follow-up queries, so no IN list
            // is built from an empty order list.
            if(resultList.Count == 0)
            {
                TableResult tableResult1 = new TableResult();
                tableResult1.data = resultList;
                tableResult1.code = 0;
                tableResult1.dataCount = resultList.Count;
                tableResult1.msg = "ok";
                this._context.Response.Write(tableResult1.ToJson());
                return;
            }

            // Counts distinct orders under the same filters, matching the grouped rows that the
            // paged query pages through.
            var dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(distinct(OrderNo)) from OrderRefuseLog where " + string.Join(" and ", wheres), new { SearchKwd = searchKwd, UserType = port });

            // Loaded by order number only. The port filter chooses which orders appear, but each
            // order still carries all its logs in Children and RefuseCount.
            var childrens = DbHelper.CurrentDb.Query<Garletix.Content.Model.OrderRefuseLog>("select OrderNo,UserId,RefuseId,RefuseContent,UserType,CreateTime from OrderRefuseLog where OrderNo in (@OrderNos)",new { OrderNos = resultList.Select(t => t.OrderNo).ToList() }).ToList();

            var orderList = DbHelper.CurrentDb.Query<Garletix.Content.Model.Order>(
                @"select orderNo,totalAmount,areaName,createTime from [Order] where orderNo in (@orderNos)", new { orderNos = resultList.Select(t => t.OrderNo).ToList() });

            List<Garletix.Content.Model.UserBusiness> driverList = new List<Garletix.Content.Model.UserBusiness>();

            // Type 2 logs take phone numbers from UserBusiness and type 3 logs from UserWorker.
            // Each lookup runs only when that type appears among the loaded logs.
            if(childrens.Any(c => c.UserType == 2))
            {
                driverList = DbHelper.CurrentDb.Query<Garletix.Content.Model.UserBusiness>("select id,tel from UserBusiness where id  in(@ids)", new { ids = childrens.Where(t => t.UserType == 2).Select(c => c.UserId).Distinct().ToList() }).ToList();
            }

            List <Garletix.Content.Model.UserWorker> workerList = new List<Garletix.Content.Model.UserWorker>();

            if (childrens.Any(c => c.UserType == 3))
            {
                workerList = DbHelper.CurrentDb.Query<Garletix.Content.Model.UserWorker>("select id,tel from UserWorker where id  in(@ids)", new { ids = childrens.Where(t => t.UserType == 3).Select(c => c.UserId).Distinct().ToList() }).ToList();
            }

            var refuseResonList = DbHelper.CurrentDb.Query<Garletix.Content.Model.OrderRefuseReason>("select * from OrderRefuseReason where Id in (@Ids)", new 
            {
                Ids = childrens.Select(c => c.RefuseId).Distinct().ToList()
            }).ToList();


            // A deferred query, evaluated when ToJson serializes it. An order missing from [Order]
            // yields default values, so its CreateTime renders as 0001-01-01 00:00:00.
            var dataList = resultList.Select(t => 
                new {
                OrderNo = t.OrderNo,
                Amount = orderList.Where(o => o.orderNo == t.OrderNo).Select(o => o.totalAmount).FirstOrDefault(),
                OnsiteName = orderList.Where(o => o.orderNo == t.OrderNo).Select(o => o.areaName).FirstOrDefault(),
                CreateTime = orderList.Where(o => o.orderNo == t.OrderNo).Select(o => o.createTime).FirstOrDefault().ToString("yyyy-MM-dd HH:mm:ss"),
                RefuseCount = childrens.Where(c => c.OrderNo == t.OrderNo).Count(),
                Children = childrens.Where(c => c.OrderNo == t.OrderNo).Select(c => new
                {
                    Tel = (c.UserType == 2) ? driverList.Where(d => d.id == Guid.Parse(c.UserId)).Select(d => d.tel).FirstOrDefault() : workerList.Where(w => w.id == Guid.Parse(c.UserId)).Select(w => w.tel).FirstOrDefault(),
                    Port = c.UserType == 2 ? "接单端" : "服务者端",
                    Content = c.RefuseId > 0 ? refuseResonList.Where(r => r.Id == c.RefuseId).Select(r => r.Content).FirstOrDefault() : c.RefuseContent,
                    CreateTime = c.CreateTime.ToString("yyyy-MM-dd HH:mm:ss")
                }).ToArray()
            });

            TableResult tableResult = new TableResult();

            tableResult.data = dataList;

            tableResult.code = 0;

            tableResult.dataCount = dataCount;

            tableResult.msg = "ok";

            this._context.Response.Write(tableResult.ToJson());
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The response envelope: code and msg, the paging total in dataCount, and the rows in
        /// data.
        /// </summary>
        private class TableResult
        {
            public int code { get; set; }
            public string msg { get; set; }

            public int dataCount { get; set; }

            public Object data { get; set; }
        }

        private class KVResult
        {
            public string OrderNo { get; set; }
            public int Ct { get; set; }
        }
    }
}

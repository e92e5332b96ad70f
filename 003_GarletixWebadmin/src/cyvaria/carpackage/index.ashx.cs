/*
 * Serves the JSON behind the admin screen that links car types to package group names, once an
 * admin login check passes. An action parameter picks one operation: list car types or distinct
 * group names for choosing values, page through CarPackageGroupConfig rows, add one, or delete one
 * by id. Each operation writes a single TableResult, serialized with ToJson, carrying code 0, msg
 * ok, a row count and the data. The HttpContext is kept in a field during dispatch, so the
 * operation methods can write the response without taking it as a parameter.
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

namespace Garletix.Web.admin.cyvaria.carpackage
{
    public class index1 : System.Web.IHttpHandler
    {
        private HttpContext _context;
        /// <summary>
        /// When the admin check fails, a script that sends the parent window to the login page is
        /// written instead of JSON, and Response.End stops the request there.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            ManagePage mybase = new ManagePage();
            if (!mybase.IsAdminLogin())
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
            }
            else
            {
                context.Response.ContentType = "text/plain";
                _context = context;
                // Lower-casing makes action names case-insensitive; a name not listed below falls
                // through the switch and leaves the text/plain body empty.
                string action = DTRequest.GetString("action").ToLower();
                switch (action)
                {
                    case "carlist":
                        CarList(); break;
                    case "grouplist":
                        GroupList(); break;
                    case "list":
                        List(); break;
                    case "add":
                        Add(); break;
                    case "del":
                        Del(); break;
                }
            }
        }

        public void CarList()
        {
            List<CarTypeDictionary> list = DbHelper.CurrentDb.Query<CarTypeDictionary>("select Id,name from CarTypeDictionary").ToList();
            TableResult returnObj = new TableResult()
            {
                data = list,
                code = 0,
                dataCount = list.Count,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void GroupList()
        {
            // The <> '' test also drops NULL names, because a comparison with NULL is never true,
            // so only non-empty group names come back.
            List<string> list = DbHelper.CurrentDb.Query<string>("select distinct(groupname2) from package where groupName2 <> ''").ToList();
            TableResult returnObj = new TableResult()
            {
                data = list,
                code = 0,
                dataCount = list.Count,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void List()
        {
            int page = DTRequest.GetQueryInt("page");
            int limit = DTRequest.GetQueryInt("limit");
            string carTypeId = DTRequest.GetQueryString("carTypeId");
            List<string> sqlWhere = new List<string>();
            // Seeding the list with 1=1 lets each optional filter be joined with and; with a
            // carTypeId the clause reads 1=1 and CarTypeId=@CarTypeId, and without one it matches
            // every row.
            sqlWhere.Add("1=1");
            if (!string.IsNullOrWhiteSpace(carTypeId))
            {
                sqlWhere.Add("CarTypeId=@CarTypeId");
            }
            string sqlWhereStr = string.Join(" and ", sqlWhere);
            // The count uses the same clause as the page query, so dataCount is the total of
            // matching rows rather than the size of this page.
            int dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from CarPackageGroupConfig where " + sqlWhereStr, new { carTypeId = carTypeId });
            // Start is the number of rows skipped: page 3 with limit 20 gives Start 40 and returns
            // rows 41 to 60, highest Id first.
            List<CarPackageGroupConfig> data = DbHelper.CurrentDb.Query<CarPackageGroupConfig>("select * from CarPackageGroupConfig where " + sqlWhereStr + " order by Id desc Offset @Start Rows Fetch First @Limit Rows Only", new { Start = ((page - 1) * limit), Limit = limit, carTypeId = carTypeId }).ToList();

            TableResult returnObj = new TableResult()
            {
                data = data,
                code = 0,
                dataCount = dataCount,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());


        }

        public void Add()
        {
            string carTypeId = DTRequest.GetFormString("carTypeId");
            string groupName = DTRequest.GetFormString("groupName");
            DbHelper.CurrentDb.Insert(new CarPackageGroupConfig()
            {
                CarTypeId=carTypeId,
                PackageGroupName=groupName
            });
            TableResult returnObj = new TableResult()
            {
                data = null,
                code = 0,
                dataCount =0,
                msg = "ok"
            };
            _context.Response.Write(returnObj.ToJson());
        }

        public void Del()
        {
            int configId = DTRequest.GetFormIntValue("configId", 0);
            DbHelper.CurrentDb.Execute("delete from CarPackageGroupConfig where Id=@Id",new {Id=configId });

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
        /// False makes ASP.NET create a fresh handler for each request, so the _context field is
        /// never shared between requests.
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

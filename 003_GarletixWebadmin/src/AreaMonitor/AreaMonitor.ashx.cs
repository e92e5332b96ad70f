/*
 * Serves the area monitor admin screens as one HTTP handler. After checking that a manager is
 * logged in, it reads an action parameter and calls one method. That method reads request values
 * through DTRequest, calls AreaMonitorService or queries the database and Redis directly, and
 * writes one JSON TableResult. The first group of actions manages city configurations and area
 * users: listing, adding, editing, deleting, and changing range, status, remark and withdraw
 * flags. The second group builds one area user's panel: order totals and ratings, a paged order
 * list, a 120-day order chart by distance from the area center, area relocation with a conflict
 * check, and a five-day online-time chart. ProcessRequest stores the request context in a field
 * that every action writes through, so no action may run before that assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Web;
using ThoughtWorks.QRCode.Codec.Data;
using Garletix.Common;
using Garletix.Common.Redis;
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Content.Model.AreaMonitor;
using Garletix.Content.Model.Promotion;
using Garletix.Content.ResponseModel;
using Garletix.Content.Service;
using Garletix.Repository;
using Product = Garletix.Content.Model.Product;

namespace Garletix.Web.admin.AreaMonitor
{
    public class AreaMonitor : IHttpHandler
    {
        /// <summary>
        /// Request context captured by ProcessRequest; every action writes its response through it.
        /// IsReusable returns false, so an instance is not reused across requests and this field
        /// belongs to a single request.
        /// </summary>
        private HttpContext _context;

        public void ProcessRequest(HttpContext context)
        {
            // Without a logged-in manager, the response is a script that sends the parent frame to
            // the login page. Response.End stops the request so no action runs.
            if (ManagerUtils.GetCurrentUser() == null)
            {
                context.Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                context.Response.End();
                return;
            }
            // Set only after the login check, so the redirect script is written with the default
            // content type.
            context.Response.ContentType = "text/plain";
            _context = context;
            // Matching ignores letter case because the value is lowercased first. An unrecognized
            // action falls to default and writes nothing.
            string action = DTRequest.GetString("action").ToLower();
            switch (action)
            {
                case "citylist":
                    CityList();
                    break;
                case "list":
                    List();
                    break;
                case "add":
                    Add();
                    break;
                case "edit":
                    Edit();
                    break;
                case "del":
                    Del();
                    break;
                case "info":
                    Info();
                    break;
                case "userlist":
                    UserList();
                    break;
                case "arealist":
                    AreaList();
                    break;
                case "changerange":
                    ChangeRange();
                    break;
                case "mapuserlist":
                    MapUserList();
                    break;
                case "checkareaisconflict":
                    CheckAreaIsConflict();
                    break;
                case "changestatus":
                    ChangeStatus();
                    break;
                case "remark":
                    Remark();
                    break;
                // 我的区域
                case "mypanel":
                    MyPanel();
                    break;
                case "myareaorder":
                    MyAreaOrderList();
                    break;
                case "updatearea":
                    UpdateArea();
                    break;
                case "myareaorderchart":
                    MyAreaOrderChart();
                    break;
                case "setdisablewithdraw":
                    setDisableWithdraw();
                    break;
                case "cleardisablewithdraw":
                    clearDisableWithdraw();
                    break;
                case "getonline":
                    GetOnLine();
                    break;
                case "staticlist":
                    StaticList();
                    break;
                default:
                    break;
            }
        }

        #region 配置
        /// <summary>
        /// Returns every config row at once, so dataCount is simply the list size rather than a
        /// paged total.
        /// </summary>
        public void List()
        {
            var list= new AreaMonitorService().ConfigList();
            var result=new TableResult()
            {
                data=list,
                code=0,
                dataCount= list.Count,
                msg="ok"
            };
            _context.Response.Write(result.ToJson());
        }
        /// <summary>
        /// Sets the withdraw-disable flag for the given user id. code is 0 when the service returns
        /// true and 500 otherwise.
        /// </summary>
        public void setDisableWithdraw()
        {
            var userId = DTRequest.GetString("userId");
            var b = new AreaMonitorService().setDisableWithdraw(userId);
            var result = new TableResult()
            {
                data = b,
                code = b?0: 500,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(result.ToJson());
        }
        /// <summary>
        /// Counterpart of setDisableWithdraw, with the same response shape.
        /// </summary>
        public void clearDisableWithdraw()
        {
            var userId = DTRequest.GetString("userId");
            var b = new AreaMonitorService().clearDisableWithdraw(userId);
            var result = new TableResult()
            {
                data = b,
                code = b ? 0 : 500,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(result.ToJson());
        }
        /// <summary>
        /// decimal.Parse and bool.Parse throw on a missing or malformed value, so such a request
        /// fails before the service is called. IsEnable must read true or false, in any letter
        /// case.
        /// </summary>
        public void Add()
        {
            AreaMonitor_Config item = new AreaMonitor_Config()
            {
                City = DTRequest.GetString("City"),
                DefaultRange = decimal.Parse(DTRequest.GetString("DefaultRange")),
                Deposit = decimal.Parse(DTRequest.GetString("Deposit")),
                OperationMobile = DTRequest.GetString("OperationMobile"),
                OperationQrUrl = DTRequest.GetString("OperationQrUrl"),
                IsEnable = bool.Parse(DTRequest.GetString("IsEnable"))
            };
            var b = new AreaMonitorService().AddConfig(item);
            var result = new TableResult()
            {
                data = b,
                code = b ? 0 : 500,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(result.ToJson());
        }
        /// <summary>
        /// Same fields as Add plus Id, which selects the row to update. int.Parse also throws when
        /// Id is absent or not a number.
        /// </summary>
        public void Edit()
        {
            AreaMonitor_Config item = new AreaMonitor_Config()
            {
                City = DTRequest.GetString("City"),
                DefaultRange = decimal.Parse(DTRequest.GetString("DefaultRange")),
                Deposit = decimal.Parse(DTRequest.GetString("Deposit")),
                OperationMobile = DTRequest.GetString("OperationMobile"),
                OperationQrUrl = DTRequest.GetString("OperationQrUrl"),
                IsEnable = bool.Parse(DTRequest.GetString("IsEnable")),
                Id= int.Parse(DTRequest.GetString("Id"))
            };
            var b = new AreaMonitorService().EditConfig(item);
            var result = new TableResult()
            {
                data = b,
                code = b ? 0 : 500,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(result.ToJson());
        }
        public void Del()
        {
            // A missing id defaults to 0. Success means the delete affected at least one row.
            int id = DTRequest.GetInt("id", 0);
            var b = new AreaMonitorService().Delete<AreaMonitor_Config>(id) > 0;
            var result = new TableResult()
            {
                data = b,
                code = b ? 0 : 500,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(result.ToJson());
        }
        public void Info()
        {
            int id = DTRequest.GetInt("id", 0);
            // code is 0 whatever the service returns, so a caller has to inspect data to tell
            // whether a row was found.
            var b = new AreaMonitorService().Info(id);
            var result = new TableResult()
            {
                data = b,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(result.ToJson());
        }
        public void CityList()
        {
            // Cities are sorted by their natural ordering. Json.NET is called directly so any
            // dates are written as yyyy-MM-dd HH:mm:ss.
            var list = new AreaMonitorService().CityList().OrderBy(t => t).ToList();
            var result = new TableResult()
            {
                data = list,
                code = 0,
                dataCount = list.Count,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }
        public void UserList()
        {
            var count = 0;
            // Filters go to the service as raw strings, with page defaulting to 1 and limit to 50.
            // The service reports the total match count through count, which fills dataCount for
            // paging.
            var list = new AreaMonitorService().AreaMonitorUserList(DTRequest.GetString("city"), DTRequest.GetString("sereaKwd"),
                DTRequest.GetString("status"), DTRequest.GetString("createDate"), DTRequest.GetString("payStatus"),
                DTRequest.GetInt("page", 1), DTRequest.GetInt("limit", 50), out count);

            var result = new TableResult()
            {
                data = list,
                code = 0,
                dataCount = count,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }
        public void AreaList()
        {
            var count = 0;
            // Same paging defaults as UserList, filtered only by city and keyword.
            var list = new AreaMonitorService().AreaMonitorAreaList(DTRequest.GetString("city"), DTRequest.GetString("sereaKwd"), DTRequest.GetInt("page", 1),
                DTRequest.GetInt("limit", 50), out count);

            var result = new TableResult()
            {
                data = list,
                code = 0,
                dataCount = count,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }
        public void ChangeRange()
        {
            // range is read as a form decimal and defaults to 0 when absent.
            var b = new AreaMonitorService().ChangeAreaRange(DTRequest.GetString("userId"), DTRequest.GetFormDecimal("range", 0));
            var result = new TableResult()
            {
                data = b,
                code = b?0: 500,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(result.ToJson());
        }
        public void MapUserList()
        {
            var count = 0;
            // Identical to UserList except that the status filter is fixed to "2" instead of being
            // taken from the request.
            var list = new AreaMonitorService().MapUserList(DTRequest.GetString("city"), DTRequest.GetString("sereaKwd"), "2",DTRequest.GetString("createDate"), DTRequest.GetString("payStatus"),
                DTRequest.GetInt("page", 1), DTRequest.GetInt("limit", 50), out count);

            var result = new TableResult()
            {
                data = list,
                code = 0,
                dataCount = count,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }
        public void CheckAreaIsConflict()
        {
            var result = new TableResult()
            {
                data = null,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            var userId = DTRequest.GetString("userId");
            // Looks up another area user whose area conflicts with this user's current area. The
            // message names that area and its mobile number.
            var conflictUser = new AreaMonitorService().GetExistsAreaUser(userId);
            if (conflictUser != null)
            {
                result.msg = "操作失败：与区域" + conflictUser.Area + "冲突，班长号码：" + conflictUser.Mobile;
                _context.Response.Write(result.ToJson());
            }
        }
        public void ChangeStatus()
        {
            var result = new TableResult()
            {
                data = null,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            var userId = DTRequest.GetString("userId");
            
            // status defaults to 1 when not supplied.
            var b = new AreaMonitorService().ChangeUserStatus(userId, DTRequest.GetInt("status", 1));
            result.msg = "操作成功";
            result.data = b;
            result.code = b ? 0 : 500;
            _context.Response.Write(result.ToJson());
        }
        public void Remark()
        {

            // Replaces the user's remark with the posted text. code becomes 500 when the service
            // returns false.
            var b = new AreaMonitorService().ChangeUserRemark(DTRequest.GetString("userId"), DTRequest.GetString("remark"));
            var result = new TableResult()
            {
                data = b,
                code = b ? 0 : 500,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(result.ToJson());
        }
        public void StaticList()
        {
            var count = 0;
            // Defaults to 20 rows per page. startDate and endDate go to the service as raw
            // strings.
            var list = new AreaMonitorService().StaticList(DTRequest.GetString("city"), DTRequest.GetString("sereaKwd"),
                DTRequest.GetInt("page", 1), DTRequest.GetInt("limit", 20), DTRequest.GetString("startDate"),
                DTRequest.GetString("endDate"), out count);

            var result = new TableResult()
            {
                data = list,
                code = 0,
                dataCount = count,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }
        #endregion

        public void MyPanel()
        {
            var countDateStart=DateTime.Today.AddDays(-30);
            var item = new AreaPanel();

            var userId = DTRequest.GetString("userId");
            // This area user row supplies the center, radius and area name that the panel shows.
            var user = DbHelper.CurrentDb.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new
            {
                UserId= userId
            });
            item.Lat=user.AreaLat;
            item.Lng = user.AreaLng;
            item.Range = user.DistributionRange;
            item.AreaName = user.Area;

            // Total orders assigned to this area user. When it is zero, every other figure keeps
            // its AreaPanel default of 0 or an empty string.
            item.OrderCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [AreaMonitor_Orders] o where AreaUserId=@AreaUserId",new{ AreaUserId = userId });
            if (item.OrderCount > 0)
            {
                item.OrderAmount=DbHelper.CurrentDb.ExecuteScalar<int>("select sum(totalAmount) from [order] where orderno in (select orderNo from [AreaMonitor_Orders] o where AreaUserId=@AreaUserId)", new { AreaUserId = userId });
                // Distributed orders are the AreaMonitor_Orders rows with Status 2. Their amounts
                // sum totalAmount from the order table for those order numbers.
                item.DistributeOrderCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [AreaMonitor_Orders] o where AreaUserId=@AreaUserId and [Status]=2", new { AreaUserId = userId });
                item.DistributeOrderAmount = DbHelper.CurrentDb.ExecuteScalar<int>("select sum(totalAmount) from [order] where orderno in (select orderNo from [AreaMonitor_Orders] o where AreaUserId=@AreaUserId and [Status]=2)", new { AreaUserId = userId });

                // Completed orders are distributed orders with ordertypes 3 whose order status is
                // at or above the threshold in the query. The rating queries below reuse exactly
                // this filter, so their sums cover the same rows as this count.
                item.CompleteOrderCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [order] where ordertypes=3 and orderno in (select orderno from AreaMonitor_Orders where AreaUserId=@AreaUserId and Status=2) and status >= 30700", new { AreaUserId = userId });
                if (item.CompleteOrderCount > 0)
                {
                    item.CompleteOrderAmount=DbHelper.CurrentDb.ExecuteScalar<decimal>("select sum(totalAmount) from [order] where ordertypes=3 and orderno in (select orderno from AreaMonitor_Orders where AreaUserId=@AreaUserId and Status=2) and status >= 30700", new { AreaUserId = userId });
                    // Percentage of distributed orders that completed: 3 completed out of 4
                    // distributed gives 300 / 4 = 75, shown as 75.00%. DistributeOrderCount is
                    // nonzero here because completed orders are drawn only from distributed ones.
                    item.CompleteRate = ((item.CompleteOrderCount * 100) / item.DistributeOrderCount).ToString("0.00")+"%";

                    //评分
                    var star = DbHelper.CurrentDb.ExecuteScalar<decimal>("select sum(iif(c.star is null,5,c.star)) as star from [order] as o left join comment as c on o.orderNo=c.orderNo where o.ordertypes=3 and o.orderno in (select orderno from AreaMonitor_Orders where AreaUserId=@AreaUserId and Status=2) and o.[status] >= 30700", new { AreaUserId = userId });
                    // Orders without a comment count as 5 stars in the sum. Example: two completed
                    // orders, one rated 4 and one unrated, give (4 + 5) / 2 = 4.50.
                    item.GoodsComment = (star / item.CompleteOrderCount).ToString("0.00");
                    // An order with no rating or a 5-star rating adds 5 and any other order adds
                    // 0. Dividing by 5 turns the sum into a count of such orders.
                    var rate = DbHelper.CurrentDb.ExecuteScalar<decimal>("select sum(iif(c.star is null or c.star = 5,5,0)) / 5 from [order] as o left join comment as c on o.orderNo=c.orderNo where o.ordertypes=3 and o.orderno in (select orderno from AreaMonitor_Orders where AreaUserId=@AreaUserId and Status=2) and o.[status] >= 30700 ", new { AreaUserId = userId });
                    // Share of completed orders that are rated 5 or unrated: 1 of 2 gives 1 * 100
                    // / 2 = 50.00%.
                    item.GoodsCommentRate = (rate * 100 / item.CompleteOrderCount).ToString("0.00") + "%";
                    
                }
               
                
            }

            var result = new TableResult()
            {
                data = item,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }
        public void MyAreaOrderList()
        {
            // page defaults to 1 and limit to 10.
            var userId = DTRequest.GetString("userId");
            var page = DTRequest.GetInt("page", 1);
            var limit = DTRequest.GetInt("limit", 10);
            var user = DbHelper.CurrentDb.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new
            {
                UserId = userId
            });
            int count = 0;
            List<Order> list=new List<Order>();
            // Rows to skip for the requested page; page 3 with limit 10 skips 20 rows. Both values
            // are ints from DTRequest.GetInt and are written straight into the SQL text.
            var offset = (page - 1) * limit;
            // The page is chosen over AreaMonitor_Orders by Id, newest first. Only those order
            // numbers are then loaded from the order table.
            var orderNos=DbHelper.CurrentDb.Fetch<string>(
                $"select orderNo from [AreaMonitor_Orders] o where AreaUserId=@AreaUserId order by Id desc Offset {offset} Rows Fetch First {limit} Rows Only",
                new { AreaUserId = userId }).ToList();

            if (orderNos.Count > 0)
            {
                // The list is passed as one parameter for the IN clause. Loaded orders are
                // re-sorted by createTime within the page, so their order can differ from the Id
                // order used to pick them.
                list = DbHelper.CurrentDb.Fetch<Order>("select * from [order] o where orderno in (@ordernos) order by createTime desc",new { ordernos = orderNos }).ToList();
                // The total is queried only when the page has rows; otherwise dataCount stays 0.
                count = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [AreaMonitor_Orders] o where AreaUserId=@AreaUserId",new { AreaUserId = userId });
            }

           
            var result = new TableResult()
            {
                data = list,
                code = 0,
                dataCount = count,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }
        public void MyAreaOrderChart()
        {

            var userId = DTRequest.GetString("userId");
            var user = DbHelper.CurrentDb.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@UserId", new
            {
                UserId = userId
            });
            // Counts orders per calendar day over the last 120 days whose GeoLocation lies within
            // DistributionRange kilometres of the area center. geography::Point takes latitude
            // first, then longitude, then SRID 4326. STDistance returns metres, hence the division
            // by 1000. Style 23 formats each day as yyyy-mm-dd, so grouping and ascending sort
            // follow the calendar. Days without orders produce no row.
            var orderDatas = DbHelper.CurrentDb.Fetch<KVResult>("select convert(varchar(50),createTime,23) as createDate,count(*) as orderCount from [order] where createTime > @startTime and GeoLocation.STDistance(geography::Point(@lat,@lng, 4326)) / 1000<@Range group by convert(varchar(50),createTime,23) order by createDate asc",new {
                startTime = DateTime.Today.AddDays(-120),
                lat = user.AreaLat,
                lng = user.AreaLng,
                Range=user.DistributionRange
            });

            // A line-chart option: a category x axis of dates and one series of counts. Both come
            // from orderDatas in the same order, so each count lines up with its date.
            var series_option = new
            {
                title = "订单趋势",
                legend = new List<string>() { "订单数" },
                xAxis = new
                {
                    type = "category",
                    boundaryGap = false,
                    data = orderDatas.Select(t => t.createDate).ToList()
                },
                series = new List<object>()
                {
                    new
                    {
                        name="订单数",
                        type="line",
                        stack="Total",
                        data=orderDatas.Select(t=>t.orderCount).ToList()
                    }
                }
            };


            var result = new TableResult()
            {
                data = series_option,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }
        public void UpdateArea()
        {
            var result = new TableResult()
            {
                data = null,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            var userId = DTRequest.GetString("userId");
            var lat = DTRequest.GetFormDecimal("lat", 0);
            var lng = DTRequest.GetFormDecimal("lng", 0);
            var city = DTRequest.GetString("city");
            var areaName = DTRequest.GetString("areaName");
            // lat and lng default to 0 when absent. The new center is checked for conflicts before
            // saving. GetExistsAreaUser takes longitude before latitude, while UpdateArea takes
            // latitude first.
            var conflictUser = new AreaMonitorService().GetExistsAreaUser(userId,lng,lat);
            if (conflictUser != null)
            {
                result.msg = "操作失败：与区域" + conflictUser.Area + "冲突，班长号码：" + conflictUser.Mobile;
                _context.Response.Write(result.ToJson());
            }
            else
            {
                // Reached only when no conflicting user was found. On conflict the area stays
                // unchanged, code stays 0 and msg carries the conflict text.
                var b=new AreaMonitorService().UpdateArea(userId, lat, lng, city, areaName);
                result.data = b;
                result.code = b ? 0 : 500;
                
                _context.Response.Write(result.ToJson());
            }
        }

        public void GetOnLine()
        {
            var userId = DTRequest.GetString("userId");
            var today=DateTime.Today;
            var list = new List<OnLineModel>();
            // Covers today and the four previous days.
            var days = 5;
            for (int i = 0; i < days; i++)
            {
                var day=today.AddDays(-i).ToString("yyyyMMdd");
                // Each day is a Redis hash keyed user:online: plus the yyyyMMdd date, with one
                // field per user id.
                var dayOnline=RedisHelper.Hash_Get<OnLineModel>("user:online:"+day, userId);
                if (dayOnline == null)
                {
                    // A day with no entry is shown as zero seconds, so the chart always has five
                    // points.
                    dayOnline = new OnLineModel
                    {
                        LastOnLineTime=today,
                        DurationSeconds=0
                    };
                }
              dayOnline.OnLineDate = day;
              list.Add(dayOnline);
            }
            // yyyyMMdd strings sort lexically in date order, so this puts the oldest day first.
            list=list.OrderBy(t => t.OnLineDate).ToList();
            var series_option = new
            {
                title = "在线时长",
                legend = new List<string>() { "小时" },
                xAxis = new
                {
                    type = "category",
                    boundaryGap = false,
                    data = list.Select(t => t.OnLineDate).ToList()
                },
                series = new List<object>()
                {
                    new
                    {
                        // Seconds are converted to hours rounded to one decimal; 5400 seconds
                        // gives 1.5.
                        name="小时",
                        type="line",
                        stack="Total",
                        data=list.Select(t=>Math.Round((decimal)t.DurationSeconds*(decimal)1/(decimal)60/(decimal)60,1)).ToList()
                    }
                }
            };


            var result = new TableResult()
            {
                data = series_option,
                code = 0,
                dataCount = 0,
                msg = "ok"
            };
            _context.Response.Write(Newtonsoft.Json.JsonConvert
                .SerializeObject(result, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DateFormatString = "yyyy-MM-dd HH:mm:ss"
                }));
        }

        /// <summary>
        /// Response envelope shared by every action. code 0 signals success and 500 a service call
        /// that returned false. dataCount carries the total for paged lists, and data holds the
        /// payload.
        /// </summary>
        class TableResult
        {
            public int code { get; set; }
            public string msg { get; set; }
            public int dataCount { get; set; }
            public object data { get; set; }
        }

        /// <summary>
        /// Figures filled by MyPanel. Rates are preformatted strings with two decimals, and the
        /// defaults leave zero counts and empty strings when the user has no orders.
        /// </summary>
        public class AreaPanel
        {
            public int OrderCount { get; set; } = 0;

            public int DistributeOrderCount { get; set; } = 0;

            public decimal DistributeOrderAmount { get; set; } = 0;

            public int OrderAmount { get; set; } = 0;

            public int CompleteOrderCount { get; set; } = 0;

            public decimal CompleteOrderAmount { get; set; } = 0;

            public string CompleteRate { get; set; } = "";

            public string GoodsComment { get; set; } = "";

            public string GoodsCommentRate { get; set; } = "";

            public decimal Lat { get; set; }
            public decimal Lng { get; set; }
            public decimal Range { get; set; }
            public string AreaName { get; set; }
        }

        /// <summary>
        /// The property names match the column aliases createDate and orderCount in the chart
        /// query, which is how result rows map onto this class.
        /// </summary>
        class KVResult
        {
            public string createDate { get; set; }
            public int orderCount { get; set; }
        }

        /// <summary>
        /// Value stored per user in the daily online hash. GetOnLine overwrites OnLineDate with the
        /// date taken from the hash key.
        /// </summary>
        public class OnLineModel
        {
            public string OnLineDate { get; set; }
            public DateTime LastOnLineTime { get; set; }
            public int DurationSeconds { get; set; }
        }

        public bool IsReusable => false;
    }
}

/*
 * Tests drive the area monitor admin handler over HTTP and check its answers against rows written
 * straight into the database and Redis. Each test instance gets its own city name and a random
 * centre, and the helpers Leader, AreaOrder and Member seed applicants, area orders and members
 * around that centre. Call posts an action and parses the JSON reply, while Row re-reads an
 * applicant after an action to see what it changed. Offsets passed as east and north are in
 * degrees, so a test chooses them to put leaders inside or outside one another's range.
 */
using System;
using System.Linq;
using Garletix.Common.Extensions;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Content.Model.AreaMonitor;
using Garletix.Content.Service;
using Garletix.Content.Service.Ext.AreaMonitor;
using Garletix.Repository;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// The area monitor jobs through AreaMonitor/AreaMonitor.ashx, signed in as the seeded admin, on
    /// leaders and orders of each test's own city, placed at a random spot far from other tests' leaders.
    /// </summary>
    [Collection("site")]
    public class AreaMonitorTests
    {
        /// <summary>
        /// Lazy and static, so the sign-in happens once and every test in the class shares the same
        /// signed-in browser.
        /// </summary>
        private static readonly Lazy<Browser> Admin = new Lazy<Browser>(() => new Browser().SignIn("admin", "admin888", "管理员"));
        private static readonly Random Random = new Random();
        /// <summary>
        /// "测" plus eight hex characters of a new Guid gives each test instance its own city, so
        /// list and count assertions filtered by city see only that test's rows.
        /// </summary>
        private readonly string city = "测" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Random.Next(400000) / 10000m lies between 0 and 39.9999, so longitude falls in 80 to
        /// 119.9999 and latitude in 20 to 44.9999, in steps of 0.0001 degree.
        /// </summary>
        private readonly decimal lng = 80 + Random.Next(400000) / 10000m, lat = 20 + Random.Next(250000) / 10000m;

        private static JObject Call(string action, params string[] fields)
        {
            // Field names and values alternate in the params array, as in "City", city,
            // "DefaultRange", "5".
            var b = Admin.Value.Post("AreaMonitor/AreaMonitor.ashx?action=" + action, fields);
            // An empty body gives null rather than a parse error; the conflict test relies on this
            // to read "no conflict".
            return b.Html == "" ? null : JObject.Parse(b.Html);
        }

        /// <summary>
        /// Reads the stored row again by UserId so assertions see what the handler wrote, not the
        /// object the test inserted.
        /// </summary>
        private static AreaMonitor_User Row(AreaMonitor_User u) =>
            DbHelper.CurrentDb.FirstOrDefault<AreaMonitor_User>("select * from AreaMonitor_User where UserId=@0", u.UserId);

        /// <summary>A worker and its applicant row; an approved one (status 2) has its PassTime, as approval gives.</summary>
        private AreaMonitor_User Leader(int status, decimal range, decimal east = 0, decimal north = 0, bool paid = true)
        {
            // The worker's totalAmount of 80 is the figure the area list later reports as
            // TotalAmount.
            var worker = new UserWorker { tel = "137" + Random.Next(10000000, 99999999), name = "班长", createTime = DateTime.Now, totalAmount = 80, totalBalance = 30 };
            DbHelper.CurrentDb.Insert(worker);
            // east and north shift the area centre in degrees from the test's centre; PassTime is
            // set only for status 2, so other statuses start with null.
            var u = new AreaMonitor_User
            {
                UserId = worker.id.ToString(), City = city, Area = "区" + worker.tel, AreaLng = lng + east, AreaLat = lat + north, Name = worker.name, Mobile = worker.tel,
                Status = status, IsPayCost = paid, DistributionRange = range, CreateDate = DateTime.Today, CreateTime = DateTime.Now, PassTime = status == 2 ? DateTime.Now : (DateTime?)null
            };
            // Inserted by table name with "Id" as its key column.
            DbHelper.CurrentDb.Insert("AreaMonitor_User", "Id", u);
            return u;
        }

        /// <summary>An order of the leader's area (AreaMonitor_Orders row with areaStatus), at a place of its own.</summary>
        private static string AreaOrder(AreaMonitor_User leader, decimal amount, int status, int areaStatus, DateTime time, decimal east = 0)
        {
            var no = "AM" + Guid.NewGuid().ToString("N").Substring(0, 16);
            // The Order row carries the leader's UserId as AreaUserId; its location is set in a
            // separate update below.
            DbHelper.CurrentDb.Insert(new Order { orderNo = no, totalAmount = amount, status = status, OrderTypes = 3, createTime = time, AreaUserId = leader.UserId });
            // geography::Point takes latitude first, then longitude, with spatial reference 4326;
            // east moves only the longitude, which is how the panel test places an order far from
            // the leader.
            DbHelper.CurrentDb.Execute("update [order] set GeoLocation=geography::Point(@0,@1,4326) where orderNo=@2", leader.AreaLat, leader.AreaLng + east, no);
            // The matching AreaMonitor_Orders row holds areaStatus, which the assertions below
            // treat separately from the order's own status.
            DbHelper.CurrentDb.Insert("AreaMonitor_Orders", "Id", new AreaMonitor_Orders { OrderNo = no, AreaUserId = leader.UserId, Status = areaStatus, CreateTime = time });
            return no;
        }

        /// <summary>
        /// Each member gets a new random UserId; the area and statistics lists count only the
        /// members with status 2 in these tests.
        /// </summary>
        private static void Member(AreaMonitor_User leader, int status) =>
            DbHelper.CurrentDb.Insert("AreaMonitor_User_Member", "Id", new AreaMonitor_User_Member { UserId = Guid.NewGuid().ToString(), MonitorUserId = leader.UserId, Status = status, CreateDate = DateTime.Today, CreateTime = DateTime.Now });

        [Fact]
        public void CityConfigurationIsAddedEditedShownAndDeleted()
        {
            // A code of 0 means success; the new row's Id is not returned, so it is found next by
            // city in the list.
            Assert.Equal(0, (int)Call("add", "City", city, "DefaultRange", "5", "Deposit", "100", "OperationMobile", "13800000000", "OperationQrUrl", "http://q/1.png", "IsEnable", "true")["code"]);
            var id = (int)Call("list")["data"].Single(c => (string)c["City"] == city)["Id"];

            Assert.Equal(0, (int)Call("edit", "Id", id.ToString(), "City", city, "DefaultRange", "7.5", "Deposit", "200", "OperationMobile", "139", "OperationQrUrl", "", "IsEnable", "false")["code"]);
            var info = Call("info", "id", id.ToString())["data"];
            Assert.Equal(7.5m, (decimal)info["DefaultRange"]);
            Assert.Equal(200m, (decimal)info["Deposit"]);
            Assert.False((bool)info["IsEnable"]);

            Assert.Equal(0, (int)Call("del", "id", id.ToString())["code"]);
            // After deletion, info answers with a null data token rather than an error code.
            Assert.Equal(JTokenType.Null, Call("info", "id", id.ToString())["data"].Type);
            // Deleting the same id a second time answers code 500.
            Assert.Equal(500, (int)Call("del", "id", id.ToString())["code"]);
        }

        [Fact]
        public void ApplicantsAreFilteredAndPagedAndApprovalStampsPassTime()
        {
            var paid = Leader(1, 3);
            var unpaid = Leader(0, 3, east: 1, paid: false);
            // Both applicants are counted whatever their status or payment.
            Assert.Equal(2, (int)Call("userlist", "city", city)["dataCount"]);
            Assert.Equal(paid.UserId, (string)Call("userlist", "city", city, "status", "1")["data"].Single()["UserId"]);
            // sereaKwd matches by mobile number with no city given, which works because each
            // mobile is random.
            Assert.Equal(unpaid.UserId, (string)Call("userlist", "sereaKwd", unpaid.Mobile)["data"].Single()["UserId"]);
            Assert.Equal(unpaid.UserId, (string)Call("userlist", "city", city, "payStatus", "false")["data"].Single()["UserId"]);
            // With limit 1 each page holds one row, yet dataCount stays the full total of 2;
            // sorting both sides compares the two rows regardless of page order.
            var pages = new[] { "1", "2" }.Select(p => Call("userlist", "city", city, "page", p, "limit", "1")).ToList();
            Assert.All(pages, p => Assert.Equal(2, (int)p["dataCount"]));
            Assert.Equal(new[] { paid.UserId, unpaid.UserId }.OrderBy(x => x), pages.Select(p => (string)p["data"].Single()["UserId"]).OrderBy(x => x));
            Assert.Contains(city, Call("citylist")["data"].Select(c => (string)c));

            // A stored IsApply flag must be removed by approval, as checked below.
            RedisHelper.Set("AreaMonitor_User:IsApply:" + paid.UserId, "True");
            Assert.Equal(0, (int)Call("changestatus", "userId", paid.UserId, "status", "2")["code"]);
            Assert.Equal(2, Row(paid).Status);
            Assert.InRange(Row(paid).PassTime.Value, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Null(RedisHelper.Get("AreaMonitor_User:IsApply:" + paid.UserId));
            // Moving an approved applicant back to status 1 clears PassTime again.
            Assert.Equal(0, (int)Call("changestatus", "userId", paid.UserId, "status", "1")["code"]);
            Assert.Null(Row(paid).PassTime);
            // An unknown userId answers code 500.
            Assert.Equal(500, (int)Call("changestatus", "userId", Guid.NewGuid().ToString(), "status", "2")["code"]);

            Assert.Equal(0, (int)Call("remark", "userId", unpaid.UserId, "remark", "已电话沟通")["code"]);
            Assert.Equal("已电话沟通", Row(unpaid).Remark);
        }

        [Fact]
        public void AnApplicationPassesOnlyOnceItIsApproved()
        {
            var service = new AreaMonitorService();
            var userId = Guid.NewGuid().ToString();
            // Apply creates the applicant row that changestatus then approves; until then
            // IsPassAreaMonitorUser is false.
            Assert.True(service.Apply(new ApplyRequestModel { City = city, Area = "区", Name = "申请人", Mobile = "13700000000" }, userId).Data);
            Assert.False(service.IsPassAreaMonitorUser(userId));

            Assert.Equal(0, (int)Call("changestatus", "userId", userId, "status", "2")["code"]);
            Assert.True(service.IsPassAreaMonitorUser(userId));
        }

        [Fact]
        public void AnAreaConflictsOnlyInsideAnApprovedLeadersRange()
        {
            var leader = Leader(2, 3);
            Leader(1, 50, east: 0.2m); // not approved: its range takes no area
            var inside = Leader(1, 3, east: 0.02m);   // about 1.7 km east of the leader
            var outside = Leader(1, 3, east: 0.1m);   // about 8 km east
            // The message names the approved leader's mobile when the applicant's centre lies
            // inside that leader's range.
            Assert.Contains("班长号码：" + leader.Mobile, (string)Call("checkareaisconflict", "userId", inside.UserId)["msg"]);
            // No conflict gives an empty reply, so Call returns null.
            Assert.Null(Call("checkareaisconflict", "userId", outside.UserId));

            // updatearea checks the new centre the same way before it saves
            var refused = Call("updatearea", "userId", outside.UserId, "lng", (leader.AreaLng + 0.01m).ToString(), "lat", leader.AreaLat.ToString(), "city", city, "areaName", "新区");
            // A refused update leaves the stored longitude as it was.
            Assert.Contains(leader.Mobile, (string)refused["msg"]);
            Assert.Equal(outside.AreaLng, Row(outside).AreaLng);
            // 0.1 degree west of the leader lies outside its range, so the move is saved together
            // with the new area name.
            Assert.Equal(0, (int)Call("updatearea", "userId", outside.UserId, "lng", (leader.AreaLng - 0.1m).ToString(), "lat", leader.AreaLat.ToString(), "city", city, "areaName", "新区")["code"]);
            Assert.Equal(leader.AreaLng - 0.1m, Row(outside).AreaLng);
            Assert.Equal("新区", Row(outside).Area);
        }

        [Fact]
        public void AreaListGivesEachLeadersFiguresAndChangesRangeAndWithdraw()
        {
            var leader = Leader(2, 3);
            Leader(1, 3, east: 1); // not approved: not an area
            // Two orders have areaStatus 2 and one has 0, so three area orders and two handed out;
            // both handed-out orders count as complete, giving 2 of 2, shown as "100.00%".
            AreaOrder(leader, 100, 30700, 2, DateTime.Now);
            AreaOrder(leader, 200, 30800, 2, DateTime.Now);
            AreaOrder(leader, 300, 20000, 0, DateTime.Now);
            Member(leader, 2);
            // Only the status 2 member is counted, so MemberCount is 1.
            Member(leader, 1);

            var list = Call("arealist", "city", city);
            var area = list["data"].Single();
            Assert.Equal(1, (int)list["dataCount"]);
            // AreaName joins the city and the leader's area with an underscore.
            Assert.Equal(city + "_" + leader.Area, (string)area["AreaName"]);
            Assert.Equal(3, (int)area["AreaOrderCount"]);
            Assert.Equal(2, (int)area["DistributeOrderCount"]);
            Assert.Equal(2, (int)area["AreaOrderCompleteCount"]);
            Assert.Equal("100.00%", (string)area["AreaOrderCompleteRate"]);
            Assert.Equal(1, (int)area["MemberCount"]);
            Assert.Equal(80m, (decimal)area["TotalAmount"]);
            Assert.Equal(4.5m, (decimal)area["DividendAmount"]);

            Assert.Equal(0, (int)Call("changerange", "userId", leader.UserId, "range", "4.5")["code"]);
            Assert.Equal(4.5m, Row(leader).DistributionRange);
            // DisableWithdraw is checked through the area list after setting it and through the
            // stored row after clearing it.
            Assert.Equal(0, (int)Call("setdisablewithdraw", "userId", leader.UserId)["code"]);
            Assert.True((bool)Call("arealist", "city", city)["data"].Single()["DisableWithdraw"]);
            Assert.Equal(0, (int)Call("cleardisablewithdraw", "userId", leader.UserId)["code"]);
            Assert.False(Row(leader).DisableWithdraw);
        }

        [Fact]
        public void MapListsApprovedLeadersWithTheirPlaceAndRange()
        {
            // Only approved leaders are shown, so the status 1 applicant in the same city is left
            // out.
            var leader = Leader(2, 3.5m);
            Leader(1, 3, east: 1);
            var shown = Call("mapuserlist", "city", city)["data"].Single();
            Assert.Equal(leader.UserId, (string)shown["UserId"]);
            Assert.Equal(leader.AreaLng, (decimal)shown["AreaLng"]);
            Assert.Equal(leader.AreaLat, (decimal)shown["AreaLat"]);
            Assert.Equal(3.5m, (decimal)shown["DistributionRange"]);
        }

        [Fact]
        public void PanelGivesTheLeadersFiguresOrdersChartAndOnlineHours()
        {
            var leader = Leader(2, 5);
            var rated = AreaOrder(leader, 100, 30700, 2, DateTime.Today.AddDays(-2).AddHours(9));
            AreaOrder(leader, 200, 30800, 2, DateTime.Today.AddDays(-1).AddHours(9));
            AreaOrder(leader, 300, 20000, 2, DateTime.Today.AddDays(-1).AddHours(10), east: 0.3m); // about 25 km away: not on the chart
            AreaOrder(leader, 50, 30700, 0, DateTime.Today.AddDays(-200));                          // not handed out; too old for the chart
            DbHelper.CurrentDb.Insert(new Comment { orderNo = rated, star = 4, createTime = DateTime.Now });

            var panel = Call("mypanel", "userId", leader.UserId)["data"];
            // Four orders total 100 + 200 + 300 + 50 = 650; the three with areaStatus 2 total 600.
            Assert.Equal(4, (int)panel["OrderCount"]);
            Assert.Equal(650, (int)panel["OrderAmount"]);
            Assert.Equal(3, (int)panel["DistributeOrderCount"]);
            Assert.Equal(600m, (decimal)panel["DistributeOrderAmount"]);
            // The two complete orders are the 100 and 200 ones, 300 in all; 2 of 3 is 66.67%, yet
            // the expected text is "66.00%", so the fraction is dropped before two decimals are
            // printed.
            Assert.Equal(2, (int)panel["CompleteOrderCount"]);
            Assert.Equal(300m, (decimal)panel["CompleteOrderAmount"]);
            Assert.Equal("66.00%", (string)panel["CompleteRate"]);
            Assert.Equal("4.50", (string)panel["GoodsComment"]);
            // One of the two complete orders has a comment, giving 50.00%.
            Assert.Equal("50.00%", (string)panel["GoodsCommentRate"]);

            var orders = Call("myareaorder", "userId", leader.UserId, "page", "1", "limit", "2");
            // dataCount reports all four orders although the page limit is 2.
            Assert.Equal(4, (int)orders["dataCount"]);
            Assert.Equal(2, orders["data"].Count());

            var chart = Call("myareaorderchart", "userId", leader.UserId)["data"];
            Assert.Equal(new[] { DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") }, chart["xAxis"]["data"].Select(d => (string)d));
            // One order on each of the two days; the distant order and the 200-day-old one are not
            // plotted.
            Assert.Equal(new[] { 1, 1 }, chart["series"][0]["data"].Select(d => (int)d));

            // Online time is a Redis hash keyed by the day, with one field per user.
            RedisHelper.Hash_Set("user:online:" + DateTime.Today.ToString("yyyyMMdd"), leader.UserId, new UserOnLine { UserId = leader.UserId, LastOnLineTime = DateTime.Now, DurationSeconds = 5400 });
            var online = Call("getonline", "userId", leader.UserId)["data"];
            Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), (string)online["xAxis"]["data"].Last());
            // 5400 seconds is shown as 1.5 hours on today, the last of five points; the earlier
            // days have no entry and show 0.
            Assert.Equal(new[] { 0m, 0m, 0m, 0m, 1.5m }, online["series"][0]["data"].Select(d => (decimal)d));
        }

        [Fact]
        public void StatisticsCountTheWholeLastDayOfTheRange()
        {
            var leader = Leader(2, 3);
            var old = AreaOrder(leader, 100, 30700, 2, DateTime.Today.AddDays(-10));
            var lastDay = DateTime.Today.AddDays(-3).AddHours(15);
            var scanned = AreaOrder(leader, 200, 30700, 2, lastDay);
            AreaOrder(leader, 300, 20000, 0, lastDay);
            // Two QR log rows, one for the old order and one on the last day, give QrOrderCount 2
            // overall and 1 within the range.
            foreach (var (no, time) in new[] { (old, DateTime.Today.AddDays(-10)), (scanned, lastDay) })
                DbHelper.CurrentDb.Execute("insert into QrOrderLog (UserId, OrderNo, CreateTime) values (@0, @1, @2)", leader.UserId, no, time);
            Member(leader, 2);

            var all = Call("staticlist", "city", city)["data"].Single();
            Assert.Equal(3, (int)all["OrderCount"]);
            Assert.Equal(600m, (decimal)all["OrderAmount"]);
            Assert.Equal(2, (int)all["QrOrderCount"]);
            // Two of the three orders have areaStatus 2, and 2 / 3 is shown here rounded to 66.67.
            Assert.Equal(66.67m, (decimal)all["DistributeOrderRate"]);
            Assert.Equal(100m, (decimal)all["DistributeOrderCompleteRate"]);
            Assert.Equal(1, (int)all["MemberCount"]);

            var day = lastDay.ToString("yyyy-MM-dd");
            // The range ends on the date of lastDay, and orders at 15:00 of that day are still
            // counted: 200 + 300 = 500, with 1 of 2 handed out giving 50.
            var range = Call("staticlist", "city", city, "startDate", DateTime.Today.AddDays(-5).ToString("yyyy-MM-dd"), "endDate", day)["data"].Single();
            Assert.Equal(2, (int)range["OrderCount"]);
            Assert.Equal(500m, (decimal)range["OrderAmount"]);
            Assert.Equal(1, (int)range["QrOrderCount"]);
            Assert.Equal(1, (int)range["QrCompleteOrderCount"]);
            Assert.Equal(200m, (decimal)range["QrCompleteOrderAmount"]);
            Assert.Equal(50m, (decimal)range["DistributeOrderRate"]);
            Assert.Equal(200m, (decimal)range["DistributeOrderCompleteAmount"]);

            // a leader whose completed order was never dispatched to the team has a complete rate of 0
            var undispatched = Leader(2, 3, east: 0.5m);
            // areaStatus 1 is not counted as handed out, so this leader's complete rate is 0.
            AreaOrder(undispatched, 80, 30700, 1, DateTime.Today);
            Assert.Equal(0m, (decimal)Call("staticlist", "city", city)["data"].Single(s => (string)s["UserId"] == undispatched.UserId)["DistributeOrderCompleteRate"]);
        }
    }
}

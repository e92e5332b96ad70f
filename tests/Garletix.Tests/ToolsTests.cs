/*
 * Drives admin tools of the running site over HTTP with a signed-in Browser, after inserting rows
 * straight through DbHelper.CurrentDb so each test knows exactly what the pages should return.
 * Most endpoints answer JSON, which Json parses from the last page body; list endpoints take page
 * and limit and report dataCount and data. Unique suffixes and random keys (order status, day,
 * phone) keep each test's rows apart from rows left by other runs. The site-wide chat settings are
 * written back in a finally block after being changed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Garletix.Common.Cyvaria;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// Other tools (cyvaria/): car-type package groups, image upload, ad-channel users, chat settings,
    /// chat logs and chat reports, through the running site on rows of each test's own.
    /// </summary>
    [Collection("site")]
    public class ToolsTests
    {
        /// <summary>
        /// Shared generator for the random phone digits, days and order statuses that keep each
        /// test's rows apart.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// First ten hex digits of a new GUID, appended to names and order numbers so searches
        /// match only this test's rows.
        /// </summary>
        private static string Unique() => Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Each call opens a fresh browser session signed in as the administrator account.
        /// </summary>
        private static Browser Admin() => new Browser().SignIn("admin", "admin888", "管理员");

        /// <summary>
        /// Parses the current page body as one JSON object; it throws if the endpoint answered
        /// HTML, such as the login redirect.
        /// </summary>
        private static JObject Json(Browser b) => JObject.Parse(b.Html);

        [Fact]
        public void CarPackageGroupsAreListedByCarTypeAddedAndDeleted()
        {
            // Without signing in, the handler answers with a script sending the parent frame to
            // the login page instead of JSON.
            Assert.Contains("parent.location.href='/admin/login.aspx'", new Browser().Get("cyvaria/carpackage/index.ashx?action=carlist").Html);
            var carA = new CarTypeDictionary { name = "车" + Unique() };
            var carB = new CarTypeDictionary { name = "车" + Unique() };
            // carA.id and carB.id are read after these inserts and sent below as carTypeId.
            DbHelper.CurrentDb.Insert(carA);
            DbHelper.CurrentDb.Insert(carB);
            string group = "组" + Unique();
            // A package carrying the group in groupName2 is what makes the group appear in
            // grouplist.
            DbHelper.CurrentDb.Insert(new Package { name = "套餐", groupName2 = group });
            const string url = "cyvaria/carpackage/index.ashx?action=";
            var b = Admin();
            Assert.Contains(Json(b.Get(url + "carlist"))["data"], c => (string)c["name"] == carA.name);
            Assert.Contains(Json(b.Get(url + "grouplist"))["data"], g => (string)g == group);

            // Both car types get a config for the same group, so deleting carA's config must leave
            // carB's untouched.
            b.Post(url + "add", "carTypeId", carA.id.ToString(), "groupName", group);
            b.Post(url + "add", "carTypeId", carB.id.ToString(), "groupName", group);
            var list = Json(b.Get(url + "list&page=1&limit=10&carTypeId=" + carA.id));
            Assert.Equal(1, (int)list["dataCount"]);
            Assert.Equal(group, (string)list["data"][0]["PackageGroupName"]);
            // Without a carTypeId the list spans all car types, including rows from other tests,
            // so only a lower bound of 2 is checked.
            Assert.True((int)Json(b.Get(url + "list&page=1&limit=10"))["dataCount"] >= 2);

            // The Id from carA's filtered list identifies the config to delete.
            b.Post(url + "del", "configId", (string)list["data"][0]["Id"]);
            Assert.Equal(0, (int)Json(b.Get(url + "list&page=1&limit=10&carTypeId=" + carA.id))["dataCount"]);
            Assert.Equal(1, (int)Json(b.Get(url + "list&page=1&limit=10&carTypeId=" + carB.id))["dataCount"]);
        }

        /// <summary>
        /// Posts one file as the multipart field "file" to the upload handler with a plain
        /// HttpClient, without signing in, and parses the JSON reply; the tests vary only the file
        /// name's extension.
        /// </summary>
        private static JObject Upload(HttpClient client, string fileName, byte[] bytes)
        {
            var form = new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", fileName } };
            return JObject.Parse(client.PostAsync(Browser.Site + "cyvaria/file.ashx", form).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void AnUploadedImageIsServedBackAndOtherTypesAreRefused()
        {
            var client = new HttpClient();
            // Sixteen random bytes are no real PNG, so acceptance here follows the .png name, and
            // a byte-for-byte match shows the stored file is served back unchanged.
            byte[] image = Guid.NewGuid().ToByteArray();
            var reply = Upload(client, "photo.png", image);
            Assert.Equal(200, (int)reply["code"]);
            string link = (string)reply["data"][0];
            // The link ends in a 36-character GUID with the original extension, such as
            // /upload/sys/<guid>.png.
            Assert.Matches("/upload/sys/[0-9a-f-]{36}\\.png$", link);
            Assert.Equal(image, client.GetByteArrayAsync(link).Result);

            // The same bytes under a .txt name are refused with code 500 and the
            // unsupported-format message.
            reply = Upload(client, "notes.txt", image);
            Assert.Equal(500, (int)reply["code"]);
            Assert.Equal("上传格式不支持", (string)reply["msg"]);

            // a store that cannot take the file: a plain file stands where the upload folder was
            string folder = Path.GetDirectoryName(Directory.GetFiles(Path.Combine(Browser.SiteFolder, "oss"), link.Substring(link.LastIndexOf('/') + 1), SearchOption.AllDirectories).Single());
            // Moving the real folder aside and writing an empty file at its path makes the store's
            // write fail, which the handler reports as code 500 with its failure message.
            Directory.Move(folder, folder + ".away");
            try
            {
                File.WriteAllText(folder, "");
                reply = Upload(client, "photo.png", image);
                Assert.Equal(500, (int)reply["code"]);
                Assert.Equal("上传失败", (string)reply["msg"]);
            }
            finally
            {
                // The placeholder file is deleted before the folder moves back, since
                // Directory.Move throws when the destination path already exists.
                File.Delete(folder);
                Directory.Move(folder + ".away", folder);
            }
        }

        /// <summary>
        /// Inserts a shipper whose phone is "137" plus eight random digits, 11 digits in all, with
        /// the given creation time, which the ad-channel date filter reads.
        /// </summary>
        private static UserShipper NewShipper(DateTime createTime)
        {
            var shipper = new UserShipper { tel = "137" + random.Next(10000000, 99999999), name = "货主" + Unique(), createTime = createTime };
            DbHelper.CurrentDb.Insert(shipper);
            return shipper;
        }

        private static void NewOrder(UserShipper shipper, decimal amount, int status)
        {
            // Each order is tied to the shipper by both id and phone; its status decides whether
            // the figures below count it as complete.
            DbHelper.CurrentDb.Insert(new Order { orderNo = "T" + Unique(), shipperId = shipper.id, shipperTel = shipper.tel, totalAmount = amount, status = status, createTime = DateTime.Now });
        }

        [Fact]
        public void AdChannelUsersAreFilteredByDaysIncludingTheEndDayWithTheirOrderFigures()
        {
            // days of their own, far from other tests' rows
            DateTime day = new DateTime(2200, 1, 1).AddDays(random.Next(0, 300000));
            // Three shippers: 10:00 on the start day, 23:00 on the end day and midnight of the day
            // after, so only the end-day boundary separates last from after.
            var first = NewShipper(day.AddHours(10));
            var last = NewShipper(day.AddDays(1).AddHours(23));
            var after = NewShipper(day.AddDays(2));
            // GdtUser rows link each shipper by its id as a string and carry the new-user flag
            // that the isNewUser filter reads.
            DbHelper.CurrentDb.Insert(new GdtUser { UserId = first.id.ToString(), CreateTime = first.createTime, IsNewUser = true });
            DbHelper.CurrentDb.Insert(new GdtUser { UserId = last.id.ToString(), CreateTime = last.createTime, IsNewUser = false });
            DbHelper.CurrentDb.Insert(new GdtUser { UserId = after.id.ToString(), CreateTime = after.createTime, IsNewUser = true });
            // first: 100.5 at status 11000 and 40 at status 100; last: 30 at 30700; after: 500 at
            // 11000, outside the range.
            NewOrder(first, 100.5m, 11000);
            NewOrder(first, 40, 100);
            NewOrder(last, 30, 30700);
            NewOrder(after, 500, 11000);

            // Both dates are day-only strings; the end date stands for the whole day, which is why
            // last, created at 23:00 on it, is listed.
            string range = "&startDate=" + day.ToString("yyyy-MM-dd") + "&endDate=" + day.AddDays(1).ToString("yyyy-MM-dd");
            var b = Admin();
            var users = Json(b.Get("cyvaria/gdt/gdt.ashx?action=userlist&page=1&limit=10" + range));
            Assert.Equal(2, (int)users["dataCount"]);
            // Newest shipper first: last, then first.
            Assert.Equal(new[] { last.tel, first.tel }, users["data"].Select(u => (string)u["UserMobile"]));
            var row = users["data"][1];
            // first's figures: two orders totalling 100.5 + 40 = 140.5, of which only the
            // status-11000 order counts as complete, giving 1 and 100.5.
            Assert.Equal(2, (int)row["OrderCount"]);
            Assert.Equal(140.5m, (decimal)row["OrderAmount"]);
            Assert.Equal(1, (int)row["CompleteOrderCount"]);
            Assert.Equal(100.5m, (decimal)row["CompleteOrderAmount"]);

            users = Json(b.Get("cyvaria/gdt/gdt.ashx?action=userlist&page=1&limit=10&isNewUser=1" + range));
            Assert.Equal(first.tel, (string)users["data"].Single()["UserMobile"]);

            // Totals over both listed shippers: 3 orders and 100.5 + 40 + 30 = 170.5; statuses
            // 11000 and 30700 count as complete, so 2 orders and 100.5 + 30 = 130.5, while after's
            // 500 stays out.
            var totals = Json(b.Get("cyvaria/gdt/gdt.ashx?action=statics" + range))["data"];
            Assert.Equal(3, (int)totals["OrderCount"]);
            Assert.Equal(170.5m, (decimal)totals["OrderAmount"]);
            Assert.Equal(2, (int)totals["CompleteOrderCount"]);
            Assert.Equal(130.5m, (decimal)totals["CompleteOrderAmount"]);

            // The order list is filtered by phone alone, with no date range.
            var orders = Json(b.Get("cyvaria/gdt/gdt.ashx?action=orderlist&page=1&limit=10&userMobile=" + first.tel));
            Assert.Equal(2, (int)orders["dataCount"]);
        }

        [Fact]
        public void ChatSettingsAreUpdatedAndQuickRepliesAddedSwitchedAndDeleted()
        {
            const string url = "cyvaria/im/Config.aspx?action=";
            var b = Admin();
            // The settings are one site-wide record, so the original is kept to be written back in
            // the finally block whatever the assertions do.
            var before = (JObject)Json(b.Get(url + "info"))["data"];
            // Flattens the seven settings into alternating name and value form fields for Post;
            // booleans go out as lower-case true or false rather than Json.NET's capitalised
            // string form.
            string[] Fields(JObject c) => new[] { "IsEnable", "EnableCitys", "OpenCitys", "IsRateLimit", "AllMessageCount", "TimeWindow", "TimeMaxMessageCount" }
                .SelectMany(f => new[] { f, c[f].Type == JTokenType.Boolean ? ((bool)c[f] ? "true" : "false") : (string)c[f] }).ToArray();
            try
            {
                // Only OpenCitys and TimeWindow change; every other field is posted with its
                // current value, so the update touches nothing else.
                var changed = (JObject)before.DeepClone();
                changed["OpenCitys"] = "城" + Unique();
                changed["TimeWindow"] = random.Next(1, 1000);
                b.Post(url + "update", Fields(changed));
                var after = Json(b.Get(url + "info"))["data"];
                Assert.Equal((string)changed["OpenCitys"], (string)after["OpenCitys"]);
                Assert.Equal((int)changed["TimeWindow"], (int)after["TimeWindow"]);
            }
            finally
            {
                b.Post(url + "update", Fields(before));
            }

            // One random order status shared by the three replies keeps the filtered list to this
            // test's own rows.
            int orderStatus = random.Next(1000000, 2000000);
            b.Post(url + "addreply", "UserType", "3", "OrderStatus", orderStatus.ToString(), "Content", "马上到", "Sort", "2");
            b.Post(url + "addreply", "UserType", "3", "OrderStatus", orderStatus.ToString(), "Content", "在路上", "Sort", "1");
            // The user-type-1 reply shares the status but must be left out of the userType=3 list.
            b.Post(url + "addreply", "UserType", "1", "OrderStatus", orderStatus.ToString(), "Content", "你好", "Sort", "1");
            string mine = url + "replylist&page=1&limit=10&userType=3&orderStatus=" + orderStatus;
            var replies = Json(b.Get(mine));
            // Listed by Sort ascending, so the Sort 1 reply comes first although it was added
            // second.
            Assert.Equal(new[] { "在路上", "马上到" }, replies["data"].Select(r => (string)r["Content"]));
            // New replies come back enabled without an explicit flag in the add request.
            Assert.All(replies["data"], r => Assert.True((bool)r["IsEnable"]));

            // The first listed reply (Sort 1) is switched off and on, then deleted, leaving only
            // the Sort 2 reply.
            string id = (string)replies["data"][0]["Id"];
            b.Post(url + "changereplystatus", "id", id, "enable", "0");
            Assert.False((bool)Json(b.Get(mine))["data"][0]["IsEnable"]);
            b.Post(url + "changereplystatus", "id", id, "enable", "1");
            Assert.True((bool)Json(b.Get(mine))["data"][0]["IsEnable"]);

            b.Post(url + "delreply", "id", id);
            Assert.Equal(new[] { "马上到" }, Json(b.Get(mine))["data"].Select(r => (string)r["Content"]));
        }

        [Fact]
        public void ChatGroupsShowTheirShipperWorkersMessagesAndConversation()
        {
            // The conversation is made on the chat server through ImHelper and then recorded in
            // Im_Group, where the admin pages look groups up by order number.
            var shipper = NewShipper(DateTime.Now);
            var worker = new UserWorker { name = "师傅" + Unique(), tel = "136" + random.Next(10000000, 99999999), createTime = DateTime.Now };
            DbHelper.CurrentDb.Insert(worker);
            string shipperId = shipper.id.ToString(), workerId = worker.id.ToString(), orderNo = "IM" + Unique();
            var im = new ImHelper(ConfigService.ImServerHost);
            // The shipper creates the group for the order; the worker is added before sending so
            // both senders are members.
            string groupId = im.CreateGroup(orderNo, shipperId);
            Assert.True(im.IntoGroup(groupId, shipperId, workerId));
            im.SendMsg(groupId, shipperId, ImHelper.MsgTypeEnum.Text, "师傅几点到");
            im.SendMsg(groupId, workerId, ImHelper.MsgTypeEnum.Text, "十分钟");
            // UserIds lists shipper then worker, comma-separated; covinfo returns user infos in
            // that order.
            DbHelper.CurrentDb.Insert(new Im_Group { OrderNo = orderNo, GroupId = groupId, UserIds = shipperId + "," + workerId, CreateTime = DateTime.Now });

            var b = Admin();
            // searchKwd matches the order number, so exactly this group comes back.
            var groups = Json(b.Get("cyvaria/im/MsgLog.ashx?action=grouplist&page=1&limit=10&searchKwd=" + orderNo));
            var group = groups["data"].Single();
            Assert.Equal(groupId, (string)group["GroupId"]);
            Assert.Equal(shipper.tel, (string)group["Shipper"]["tel"]);
            Assert.Equal(worker.tel, (string)group["Workers"].Single()["tel"]);

            var msgs = Json(b.Post("cyvaria/im/MsgLog.ashx?action=msglist", "groupId", groupId, "page", "1", "limit", "10"))["data"];
            // Messages come newest first, so the worker's reply precedes the shipper's question.
            Assert.Equal(new[] { "十分钟", "师傅几点到" }, msgs.Select(m => (string)m["Msg"]["Content"]));
            Assert.Equal(workerId, (string)msgs[0]["FromUserId"]);

            var cov = Json(b.Get("cyvaria/im/MsgLog.ashx?action=covinfo&orderNo=" + orderNo))["data"];
            Assert.Equal(groupId, (string)cov["GroupOrUserId"]);
            Assert.False((bool)cov["IsReport"]);
            Assert.NotEmpty((string)cov["CovId"]);
            Assert.Equal(new[] { shipper.name, worker.name }, cov["UserInfos"].Select(u => (string)u["NickName"]));
            // The phone is masked keeping three leading and four trailing digits: 13712345678
            // gives 137****5678.
            Assert.Equal(shipper.tel.Substring(0, 3) + "****" + shipper.tel.Substring(7), (string)cov["UserInfos"][0]["FilterMobile"]);
        }

        [Fact]
        public void ChatReportsAreListedWithTheirReasonAndHandled()
        {
            string orderNo = "R" + Unique();
            // A report reason of the test's own, so its text identifies the first report's row.
            var reason = new Im_ReportReasons { Content = "辱骂" + Unique(), IsEnable = true, CreateTime = DateTime.Now };
            DbHelper.CurrentDb.Insert(reason);
            // The reason-linked report is one minute older and carries two image names in one
            // comma-separated string.
            DbHelper.CurrentDb.Insert(new Im_Reports { OrderNo = orderNo, ReasonId = reason.Id, UserType = 1, Content = "骂人", Imgs = "a.jpg,b.jpg", CreateTime = DateTime.Now.AddMinutes(-1) });
            // ReasonId 0 matches no reason row, and the list shows a fixed fallback label for it.
            DbHelper.CurrentDb.Insert(new Im_Reports { OrderNo = orderNo, ReasonId = 0, UserType = 3, Content = "别的", Imgs = "", CreateTime = DateTime.Now });

            const string url = "cyvaria/im/Reports.aspx?action=";
            var b = Admin();
            var reports = Json(b.Get(url + "list&page=1&limit=10&searchKwd=" + orderNo))["data"];
            // Newest first: the ReasonId 0 report, then the older one with the inserted reason.
            Assert.Equal(new[] { "其他", reason.Content }, reports.Select(r => (string)r["Reason"]));
            // The comma-separated Imgs string comes back split into a JSON array.
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, reports[1]["Imgs"].Select(i => (string)i));

            // Handling the older report with a result text marks it handled, so the handleStatus
            // filter then returns one report on each side.
            b.Post(url + "handle", "id", (string)reports[1]["Id"], "result", "已警告");
            var handled = Json(b.Get(url + "list&page=1&limit=10&handleStatus=true&searchKwd=" + orderNo))["data"].Single();
            Assert.Equal("已警告", (string)handled["Reply"]);
            Assert.Equal("别的", (string)Json(b.Get(url + "list&page=1&limit=10&handleStatus=false&searchKwd=" + orderNo))["data"].Single()["Content"]);
        }
    }
}

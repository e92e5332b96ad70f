/*
 * Seeds rows for leads, user feedback, order violations, order refusals, work-clothes photos,
 * WeChat messages and order review directly through DbHelper.CurrentDb. It then reads them back
 * and changes them through the admin ajax handlers of the running site. Random phone and order
 * numbers make each test's search keywords match only its own rows. One admin Browser is signed in
 * lazily and shared by every test in the class; checks of signed-out behaviour use a fresh Browser
 * instead. List always asks for page 1 with limit 10, and Post sends the fields to the named
 * action.
 */
using System;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Content.Model.Ext;
using Garletix.Repository;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// Leads, feedback and review lists: the ajax handlers through the running site, on rows of the tests' own.
    /// </summary>
    [Collection("site")]
    public class LeadsTests
    {
        /// <summary>
        /// The sign-in happens on first use, and the static Lazy keeps that session for all later
        /// tests in the class.
        /// </summary>
        private static readonly Lazy<Browser> admin = new Lazy<Browser>(() => new Browser().SignIn("admin", "admin888", "管理员"));
        /// <summary>
        /// Seeded from a new Guid's hash, so each run draws a different digit sequence.
        /// </summary>
        private static readonly Random random = new Random(Guid.NewGuid().GetHashCode());
        /// <summary>
        /// n random decimal digits, so Digits(3) might give "407".
        /// </summary>
        private static string Digits(int n) => string.Concat(Enumerable.Range(0, n).Select(_ => random.Next(10)));
        /// <summary>
        /// An 11-digit phone starting with 13.
        /// </summary>
        private static string Tel() => "13" + Digits(9);
        /// <summary>
        /// A 19-character order number starting with 20.
        /// </summary>
        private static string NewOrderNo() => "20" + Digits(17);

        private static JObject List(string handler, string query) =>
            JObject.Parse(admin.Value.Get($"ajax/{handler}.ashx?action=list&page=1&limit=10&{query}").Html);

        /// <summary>
        /// Every call here passes fields as name, value pairs, for example "id", id, "result",
        /// text.
        /// </summary>
        private static JObject Post(string handler, string action, params string[] fields) =>
            JObject.Parse(admin.Value.Post($"ajax/{handler}.ashx?action={action}", fields).Html);

        private static Order NewOrder(int orderTypes = 1, int cancelStatus = 0)
        {
            // Only these columns are set; the tests set any other columns afterwards with raw SQL.
            var order = new Order { orderNo = NewOrderNo(), OrderTypes = orderTypes, cancelStatus = cancelStatus, createTime = DateTime.Now, bookTime = DateTime.Now };
            DbHelper.CurrentDb.Insert(order);
            return order;
        }

        /// <summary>A driver (UserBusiness) with only the columns the lists read.</summary>
        private static UserBusiness NewDriver(string name = null)
        {
            var driver = new UserBusiness { id = Guid.NewGuid(), tel = Tel(), name = name };
            // Raw insert of three columns so the others take database defaults; the id is
            // generated here so callers know it without reading the row back.
            DbHelper.CurrentDb.Execute("insert into UserBusiness (id, tel, name) values (@0, @1, @2)", driver.id, driver.tel, driver.name);
            return driver;
        }

        [Fact]
        public void BigMoveLogsListByPhoneAndHandledFlagMarkWorkersAndHandleStoresTheResult()
        {
            string tel = Tel(), handledTel = Tel();
            DbHelper.CurrentDb.Insert(new BigMoveLog { Mobile = tel, Name = "张三", City = "上海", CreateDate = DateTime.Today, CreateTime = DateTime.Now });
            DbHelper.CurrentDb.Insert(new BigMoveLog { Mobile = handledTel, IsHandle = true, CreateDate = DateTime.Today, CreateTime = DateTime.Now });
            // A worker with the lead's phone, so the row reports IsWorker true and IsBusiness
            // false.
            DbHelper.CurrentDb.Insert(new UserWorker { tel = tel, createTime = DateTime.Now });

            var list = List("BigMoveLog", "searchKwd=" + tel);
            Assert.Equal(1, (int)list["dataCount"]);
            var row = list["data"][0];
            Assert.True((bool)row["IsWorker"]);
            Assert.False((bool)row["IsBusiness"]);
            // The already handled lead is hidden when handleStatus=false.
            Assert.Equal(0, (int)List("BigMoveLog", $"searchKwd={handledTel}&handleStatus=false")["dataCount"]);
            // The unhandled lead is hidden when handleStatus=true.
            Assert.Equal(0, (int)List("BigMoveLog", $"searchKwd={tel}&handleStatus=true")["dataCount"]);

            // The handle action answers code 0, and the same lead then appears under
            // handleStatus=true with the stored result.
            Assert.Equal(0, (int)Post("BigMoveLog", "handle", "id", (string)row["id"], "result", "已联系")["code"]);
            var handled = List("BigMoveLog", $"searchKwd={tel}&handleStatus=true")["data"][0];
            Assert.True((bool)handled["IsHandle"]);
            Assert.Equal("已联系", (string)handled["HandlerResult"]);
        }

        [Fact]
        public void BusinessCooperationsListByTypeMarkDriversAndHandleStoresTheResult()
        {
            string tel = Tel(), type = "渠道" + Digits(6);
            DbHelper.CurrentDb.Insert(new BusinessCooperation { Mobile = tel, Type = type, Name = "赵六", CreateDate = DateTime.Today, CreateTime = DateTime.Now });
            // Same phone, but its Type has an extra "x"; the dataCount of 1 under selType shows
            // only the exact type is listed.
            DbHelper.CurrentDb.Insert(new BusinessCooperation { Mobile = tel, Type = type + "x", CreateDate = DateTime.Today, CreateTime = DateTime.Now });
            // A driver row with this phone is what makes IsBusiness true.
            DbHelper.CurrentDb.Execute("insert into UserBusiness (id, tel) values (@0, @1)", Guid.NewGuid(), tel);

            var list = List("BusinessCooperation", "selType=" + Uri.EscapeDataString(type));
            Assert.Equal(1, (int)list["dataCount"]);
            var row = list["data"][0];
            Assert.Equal("赵六", (string)row["Name"]);
            Assert.True((bool)row["IsBusiness"]);
            // Searching by phone finds both unhandled rows, whatever their type.
            Assert.Equal(2, (int)List("BusinessCooperation", $"searchKwd={tel}&handleStatus=false")["dataCount"]);

            Post("BusinessCooperation", "handle", "id", (string)row["id"], "result", "已合作");
            // Single fails unless exactly one of the two rows became handled.
            var handled = List("BusinessCooperation", $"searchKwd={tel}&handleStatus=true")["data"].Single();
            Assert.Equal("已合作", (string)handled["HandlerResult"]);
        }

        [Fact]
        public void PushHtmlGivesTheLatestLeadOfAPhoneToASignedInAdminOnly()
        {
            string tel = Tel();
            DbHelper.CurrentDb.Insert(new BigMoveLog { Mobile = tel, Content = "旧", CreateDate = DateTime.Today, CreateTime = DateTime.Now });
            // The second row inserted is the one the signed-in request must return.
            DbHelper.CurrentDb.Insert(new BigMoveLog { Mobile = tel, Content = "新", CreateDate = DateTime.Today, CreateTime = DateTime.Now });
            DbHelper.CurrentDb.Insert(new BusinessCooperation { Mobile = tel, Type = "广告", CreateDate = DateTime.Today, CreateTime = DateTime.Now });

            // A signed-out request must not receive the lead's content.
            Assert.DoesNotContain("新", new Browser().Get("ajax/pushhtml.ashx?action=bigmovelog&mobile=" + tel).Html);
            var browser = admin.Value;
            Assert.Equal("新", (string)JObject.Parse(browser.Get("ajax/pushhtml.ashx?action=bigmovelog&mobile=" + tel).Html)["data"]["Content"]);
            Assert.Equal("广告", (string)JObject.Parse(browser.Get("ajax/pushhtml.ashx?action=businesscooperation&mobile=" + tel).Html)["data"]["Type"]);
            // A phone with no lead gives data as JSON null.
            Assert.Equal(JTokenType.Null, JObject.Parse(browser.Get("ajax/pushhtml.ashx?action=bigmovelog&mobile=" + Tel()).Html)["data"].Type);
        }

        [Fact]
        public void UserDialogsAskForLoginThenListByPhoneAndHandleStoresTheResult()
        {
            // A signed-out request gets a script that sends the parent page to the login page
            // instead of JSON.
            Assert.Contains("parent.location.href='/admin/login.aspx'", new Browser().Get("ajax/userdialog.ashx?action=list&page=1&limit=10").Html);
            string tel = Tel();
            DbHelper.CurrentDb.Insert(new Content.Model.UserDialog { UserMobile = tel, Title = "投诉", Content = "司机迟到", CreateTime = DateTime.Now });

            var row = List("userdialog", $"searchKwd={tel}&handleStatus=false")["data"].Single();
            Assert.Equal("司机迟到", (string)row["Content"]);
            Post("userdialog", "handle", "id", (string)row["Id"], "result", "已回访");
            // After handling, the row no longer counts as unhandled.
            Assert.Equal(0, (int)List("userdialog", $"searchKwd={tel}&handleStatus=false")["dataCount"]);
            Assert.Equal("已回访", (string)List("userdialog", $"searchKwd={tel}&handleStatus=true")["data"][0]["HandleResult"]);
        }

        [Fact]
        public void ViolationsListByPhoneOrderHandledAndCancelAndChangeLiftsTheBlock()
        {
            // The worker starts blocked; the change action must clear isBlock.
            var worker = new UserWorker { tel = Tel(), name = "老王", isBlock = true, statusMsg = "违规", createTime = DateTime.Now };
            var driver = NewDriver("司机乙");
            DbHelper.CurrentDb.Insert(worker);
            // The worker's order has OrderTypes 3; the driver's order has cancelStatus 2, which
            // the list reports as cancelled.
            Order workerOrder = NewOrder(orderTypes: 3), driverOrder = NewOrder(cancelStatus: 2);
            string vid = Guid.NewGuid().ToString("N");
            // OId holds the worker id as a string, and the list resolves it to the name and phone
            // joined by a dash.
            DbHelper.CurrentDb.Insert(new Order_Violation_Log { VId = vid, OrderNo = workerOrder.orderNo, OId = worker.id.ToString(), ViolationMessage = "私下交易", CreateTime = DateTime.Now });
            DbHelper.CurrentDb.Insert(new Order_Violation_Log { VId = Guid.NewGuid().ToString("N"), OrderNo = driverOrder.orderNo, OId = driver.id.ToString(), CreateTime = DateTime.Now });
            // A block record whose reason names the order; after the change action, the worker has
            // none left.
            DbHelper.CurrentDb.Insert(new WorkerBlockRecord { userid = worker.id, reason = "通话违规:" + workerOrder.orderNo, createTime = DateTime.Now });

            var row = List("orderviolationlog", "searchKwd=" + worker.tel)["data"].Single();
            Assert.Equal(vid, (string)row["VId"]);
            Assert.Equal("老王-" + worker.tel, (string)row["OName"]);
            // a driver's phone: not a worker, so the drivers are searched
            Assert.Equal(driverOrder.orderNo, (string)List("orderviolationlog", "searchKwd=" + driver.tel)["data"].Single()["OrderNo"]);
            Assert.True((bool)List("orderviolationlog", $"searchKwd={driverOrder.orderNo}&orderCancelStatus=true")["data"].Single()["IsOrderCancel"]);
            Assert.Equal(0, (int)List("orderviolationlog", $"searchKwd={driverOrder.orderNo}&orderCancelStatus=false")["dataCount"]);
            // The violation is not handled yet, so filtering by handled finds nothing.
            Assert.Equal(0, (int)List("orderviolationlog", $"searchKwd={workerOrder.orderNo}&handleStatus=true")["dataCount"]);

            // The change action is a GET that takes the violation's VId.
            Assert.Equal(0, (int)JObject.Parse(admin.Value.Get("ajax/orderviolationlog.ashx?action=change&vid=" + vid).Html)["code"]);
            var changed = List("orderviolationlog", $"searchKwd={workerOrder.orderNo}&handleStatus=true")["data"].Single();
            Assert.Equal("人工消除记录", (string)changed["HandleResult"]);
            // Operator is the display name the admin signed in with.
            Assert.Equal("管理员", (string)changed["Operator"]);
            Assert.False(DbHelper.CurrentDb.ExecuteScalar<bool>("select isBlock from UserWorker where id=@0", worker.id));
            Assert.Equal(0, DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from WorkerBlockRecord where userid=@0", worker.id));
        }

        [Fact]
        public void RefusedOrdersListByOrderAndPortWithAllTheirRefusals()
        {
            var order = NewOrder();
            var worker = new UserWorker { tel = Tel(), createTime = DateTime.Now };
            var driver = NewDriver();
            DbHelper.CurrentDb.Insert(worker);
            var reason = new OrderRefuseReason { Content = "距离太远" + Digits(4) };
            DbHelper.CurrentDb.Insert(reason);
            // The worker's refusal points at a stored reason by RefuseId, while the driver's
            // carries free text in RefuseContent; the listed children show the reason text and the
            // free text respectively.
            DbHelper.CurrentDb.Insert(new OrderRefuseLog { OrderNo = order.orderNo, UserId = worker.id.ToString(), UserType = 3, RefuseId = reason.Id, CreateTime = DateTime.Now });
            DbHelper.CurrentDb.Insert(new OrderRefuseLog { OrderNo = order.orderNo, UserId = driver.id.ToString(), UserType = 2, RefuseContent = "价格低", CreateTime = DateTime.Now });
            // An order refused only by a driver (UserType 2), used to check the port filter.
            var onlyDriver = NewOrder();
            DbHelper.CurrentDb.Insert(new OrderRefuseLog { OrderNo = onlyDriver.orderNo, UserId = driver.id.ToString(), UserType = 2, RefuseContent = "没空", CreateTime = DateTime.Now });

            // Filtering by port 3 still returns the order with both of its refusals as children,
            // so RefuseCount is 2.
            var row = List("orderrefuse", $"searchKwd={order.orderNo}&port=3")["data"].Single();
            Assert.Equal(2, (int)row["RefuseCount"]);
            // Children keyed by phone, each value being the port label followed by the content.
            var children = row["Children"].ToDictionary(c => (string)c["Tel"], c => (string)c["Port"] + (string)c["Content"]);
            Assert.Equal("服务者端" + reason.Content, children[worker.tel]);
            Assert.Equal("接单端价格低", children[driver.tel]);
            Assert.Equal(1, (int)List("orderrefuse", $"searchKwd={onlyDriver.orderNo}&port=2")["dataCount"]);
            // This order has no refusal from port 3, so it is not listed there.
            Assert.Equal(0, (int)List("orderrefuse", $"searchKwd={onlyDriver.orderNo}&port=3")["dataCount"]);
        }

        [Fact]
        public void ClothesPhotosListByOrderStatusAndDayAndChangeSetsTheReview()
        {
            var picture = new Picture { path = "/upload/" + Digits(6) + ".jpg", createTime = DateTime.Now };
            DbHelper.CurrentDb.Insert(picture);
            var order = NewOrder(orderTypes: 3);
            // ClothesPic holds the picture id as a string; the status and upload time are set with
            // raw SQL because NewOrder does not set them.
            DbHelper.CurrentDb.Execute("update [Order] set ClothesPic=@0, clothesCheckStatus=2, clothesUploadTime=@1 where orderNo=@2", picture.id.ToString(), DateTime.Now, order.orderNo);
            // A check-log row with ReviewCheckStatus 0, which the change action below is expected
            // to move to 1.
            DbHelper.CurrentDb.Execute("insert into OrderClothesCheckLog (orderNo, ReviewCheckStatus) values (@0, 0)", order.orderNo);

            var row = List("workerclothes1", $"orderNo={order.orderNo}&clothesCheckStatus=2&date={DateTime.Now:yyyy-MM-dd}")["data"].Single();
            // Only the ending is compared, so any prefix the handler puts before the stored path
            // does not matter.
            Assert.EndsWith(picture.path, (string)row["Image"]);
            Assert.Equal(0, (int)List("workerclothes1", $"orderNo={order.orderNo}&clothesCheckStatus=1")["dataCount"]);
            // Yesterday's date does not match an upload made today.
            Assert.Equal(0, (int)List("workerclothes1", $"orderNo={order.orderNo}&date={DateTime.Now.AddDays(-1):yyyy-MM-dd}")["dataCount"]);

            // The reply is not checked; the list and the log row below show the review was stored.
            admin.Value.Get($"ajax/workerclothes1.ashx?action=change&orderNo={order.orderNo}&reviewStatus=1");
            Assert.Equal(1, (int)List("workerclothes1", "orderNo=" + order.orderNo)["data"].Single()["Status"]);
            // ReviewUser holds the sign-in name, whereas Operator in the violation list held the
            // display name.
            Assert.Equal("admin", DbHelper.CurrentDb.ExecuteScalar<string>("select ReviewUser from OrderClothesCheckLog where orderNo=@0 and ReviewCheckStatus=1", order.orderNo));
        }

        [Fact]
        public void OfficialAccountMessagesListNewestFirst()
        {
            string message = "搬家多少钱" + Digits(6);
            // Inserted with the current time so that, with limit=1, this message is expected to be
            // the single newest row.
            DbHelper.CurrentDb.Insert(new WxMessage { FromUserName = "o" + Digits(8), Message = message, CreateDate = DateTime.Today, CreateTime = DateTime.Now });
            var list = JObject.Parse(admin.Value.Get("ajax/wxmsg.ashx?action=list&page=1&limit=1").Html);
            Assert.Equal(message, (string)list["data"].Single()["Message"]);
        }

        [Fact]
        public void ReviewOrderInfoCountsOrdersUnderReviewThatAreNotCancelled()
        {
            // A signed-out request gets no count.
            Assert.DoesNotContain("count", new Browser().Get("ajax/wgorder.ashx?action=getrevieworder").Html);
            Func<JToken> info = () => JObject.Parse(admin.Value.Get("ajax/wgorder.ashx?action=getrevieworder").Html)["data"];
            // The count is measured relative to the starting value, so other rows already in the
            // database do not affect the check.
            int before = (int)info()["count"];
            var order = NewOrder();
            // createTime is pushed 50 years ahead so this order comes after every other order
            // under review, and the reply's orderNo and reviewStatusMsg are expected to be this
            // order's.
            DbHelper.CurrentDb.Execute("update [Order] set reviewStatus=2, reviewStatusMsg='定价过低', createTime=@0 where orderNo=@1", DateTime.Now.AddYears(50), order.orderNo);
            var cancelled = NewOrder(cancelStatus: 1);
            // This order is also under review but cancelled, and the count rising by only 1 shows
            // it is not counted.
            DbHelper.CurrentDb.Execute("update [Order] set reviewStatus=2 where orderNo=@0", cancelled.orderNo);

            var after = info();
            Assert.Equal(before + 1, (int)after["count"]);
            Assert.Equal(order.orderNo, (string)after["orderNo"]);
            Assert.Equal("定价过低", (string)after["reviewStatusMsg"]);
        }
    }
}

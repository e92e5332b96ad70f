/*
 * Tests the order search, totals, export, follow-up list, order view and edit, order map and
 * cancel reasons. Some tests call OrderService and related services directly; others drive the
 * admin pages through a signed-in Browser. Every test inserts its own rows with unique order
 * numbers and a city of its own, so filtering by that city isolates them in the shared database.
 * Search turns a page of results into a sorted list of order numbers, so the asserts compare sets
 * of orders. The class belongs to the "site" collection, so xUnit runs it one test at a time with
 * the other site classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// Orders: the search of order/order_list (filters, totals, paging), export, the follow-up list, viewing and editing
    /// an order, the order map and the cancel-reason filter. Each test makes its orders in a city of its own.
    /// </summary>
    [Collection("site")]
    public class OrderTests
    {
        /// <summary>
        /// Shared counter, incremented atomically, so two phones made in the same tick still
        /// differ.
        /// </summary>
        private static int seq;
        /// <summary>
        /// The prefix followed by the first ten hex characters of a new Guid.
        /// </summary>
        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// A "1" and ten digits: (Ticks/10 + counter) modulo 10^10, zero-padded, so a sum of 42
        /// gives "10000000042".
        /// </summary>
        private static string Tel() => "1" + ((DateTime.Now.Ticks / 10 + System.Threading.Interlocked.Increment(ref seq)) % 10000000000).ToString("D10");

        /// <summary>
        /// Default order: created 2025-03-10, booked 2025-03-20. A paid order stores payAmount =
        /// total - 10 (100 gives 90); an unpaid one stores 0.
        /// </summary>
        private static Order NewOrder(string city, string no, int types, int status, decimal total, int isPay = 0, Action<Order> set = null)
        {
            var o = new Order
            {
                orderNo = no, areaName = city, OrderTypes = types, status = status, totalAmount = total, payAmount = isPay == 1 ? total - 10 : 0,
                isPay = isPay, shipperName = "客户" + no, shipperTel = Tel(),
                createTime = new DateTime(2025, 3, 10), bookTime = new DateTime(2025, 3, 20), lng = 104.06M, lat = 30.67M
            };
            // The overrides run before the insert, so they are what gets stored.
            set?.Invoke(o);
            DbHelper.CurrentDb.Insert(o);
            return o;
        }

        /// <summary>
        /// Takes page 1 with up to 50 rows, newest first. It then re-sorts the numbers
        /// alphabetically, so the expected arrays are sorted the same way. Tests pass "" and -1
        /// when they want neither one order per customer nor a car type code.
        /// </summary>
        private static List<string> Search(Dictionary<string, string> cdic, string quchong = "", int carTypeCode = -1) =>
            new OrderService().Page(1, 50, cdic, " order by createTime desc", quchong, carTypeCode).Items.Select(o => o.orderNo).OrderBy(n => n).ToList();

        /// <summary>
        /// Signs in the seeded admin through the emailed-code flow of Browser.SignIn.
        /// </summary>
        private static Browser Admin() => new Browser().SignIn("admin", "admin888", "管理员");

        [Fact]
        public void EachFilterOfTheOrderSearchNarrowsTheList()
        {
            // Five orders a–e in one city. d and e share a phone; e is created a day later than d.
            // c is booked before it is created.
            string city = Unique("城"), a = Unique("A"), b = Unique("B"), c = Unique("C"), d = Unique("D"), e = Unique("E");
            NewOrder(city, a, 1, 11000, 100, 1, o => { o.carType = 1; o.FollowUser = city; });
            NewOrder(city, b, 1, 0, 200, 0, o => { o.cancelStatus = 1; o.CancelRemarks = "价格太高了"; o.carType = 2; });
            NewOrder(city, c, 2, 20800, 300, 1, o => { o.carType = 1; o.createTime = new DateTime(2025, 3, 15); o.bookTime = new DateTime(2025, 3, 1); });
            string tel = NewOrder(city, d, 3, 30100, 400, 0, o => o.carType = 101).shipperTel;
            NewOrder(city, e, 3, 30100, 500, 0, o => { o.carType = 101; o.shipperTel = tel; o.createTime = new DateTime(2025, 3, 11); });
            Func<string, string, Dictionary<string, string>> with = (k, v) => new Dictionary<string, string> { { "city", city }, { k, v } };

            // With only the city set, amount "0" leaves all five.
            Assert.Equal(new[] { a, b, c, d, e }.OrderBy(n => n), Search(with("amount", "0")));
            Assert.Equal(new[] { d, e }.OrderBy(n => n), Search(with("ordertypes", "3")));
            // Order type "0" does not narrow the list.
            Assert.Equal(5, Search(with("ordertypes", "0")).Count);
            // The short status values select a: 1 gives a (11000), 2 gives c (20800), and 11 and
            // 12 give the cancelled b. A full code such as 30100 matches it exactly.
            Assert.Equal(new[] { a }, Search(with("status", "1")));
            Assert.Equal(new[] { c }, Search(with("status", "2")));
            Assert.Equal(new[] { b }, Search(with("status", "11")));
            Assert.Equal(new[] { b }, Search(with("status", "12")));
            Assert.Equal(new[] { d, e }.OrderBy(n => n), Search(with("status", "30100")));
            Assert.Equal(new[] { b }, Search(with("cancelorder", "1")));
            // Not cancelled leaves the four orders other than b.
            Assert.Equal(4, Search(with("cancelorder", "0")).Count);
            Assert.Equal(new[] { b }, Search(with("cancelremarks", "价格太高")));
            // An empty remark does not narrow the list.
            Assert.Equal(5, Search(with("cancelremarks", "")).Count);
            Assert.Equal(new[] { a, c }.OrderBy(n => n), Search(with("carType", "1")));
            Assert.Equal(new[] { a }, Search(with("followUser", city)));
            // a's order number, used as the key, finds only a. Its shipperName also holds that
            // number.
            Assert.Equal(new[] { a }, Search(with("shipperTel", a)));
            Assert.Equal(new[] { d, e }.OrderBy(n => n), Search(with("shipperTel", tel)));
            // the dates apply to the chosen time column
            Assert.Equal(new[] { c, e }.OrderBy(n => n), Search(with("star", "createTime," + new DateTime(2025, 3, 11))));
            // End 03-10 keeps the orders created that day: a, b and d.
            Assert.Equal(new[] { a, b, d }.OrderBy(n => n), Search(with("end", "createTime," + new DateTime(2025, 3, 10))));
            // On bookTime, only c (booked 03-01) is before 03-02.
            Assert.Equal(new[] { c }, Search(with("end", "bookTime," + new DateTime(2025, 3, 2))));
            // one order a customer (the newest), and the car type code
            Assert.Equal(new[] { a, b, c, e }.OrderBy(n => n), Search(with("amount", "0"), "1"));
            // Car type code 2 matches only b.
            Assert.Equal(new[] { b }, Search(with("amount", "0"), "", 2));
        }

        [Fact]
        public void TotalsSumThePaidOrdersOfTheFilteredListAndPagesSplitIt()
        {
            string city = Unique("城");
            // i = 0..4 gives totals 100–500 and types 1, 2, 1, 2, 1. Only the first three are
            // paid, and creation dates run from 03-01 to 03-05.
            for (int i = 0; i < 5; i++)
                NewOrder(city, Unique("P" + i), 1 + i % 2, 0, 100 * (i + 1), i < 3 ? 1 : 0, o => o.createTime = new DateTime(2025, 3, 1 + i));
            var service = new OrderService();
            var cdic = new Dictionary<string, string> { { "city", city } };
            // Only paid orders count: 100+200+300 = 600, and paid amounts 90+190+290 = 570.
            Assert.Equal(600M, service.getTotalAmount(cdic));
            Assert.Equal(570M, service.getTotalPayAmount(cdic));
            cdic.Add("ordertypes", "1");
            // Type 1 and paid leaves i = 0 and 2: 100+300 = 400, and 90+290 = 380.
            Assert.Equal(400M, service.getTotalAmount(cdic));
            Assert.Equal(380M, service.getTotalPayAmount(cdic));
            // A city with no orders sums to 0.
            Assert.Equal(0M, service.getTotalAmount(new Dictionary<string, string> { { "city", Unique("无") } }));

            var page1 = service.Page(1, 2, new Dictionary<string, string> { { "city", city } }, " order by createTime desc", "", -1);
            var page3 = service.Page(3, 2, new Dictionary<string, string> { { "city", city } }, " order by createTime desc", "", -1);
            // TotalItems counts all five, paid or not. Page 1 holds the two newest (500, 400), and
            // page 3 holds the fifth (100).
            Assert.Equal(5, page1.TotalItems);
            Assert.Equal(new[] { 500M, 400M }, page1.Items.Select(o => o.totalAmount));
            Assert.Equal(new[] { 100M }, page3.Items.Select(o => o.totalAmount));
        }

        [Fact]
        public void OrderListSearchesShowsTotalsAndKeepsTheSearch()
        {
            string city = Unique("城"), no = Unique("L");
            // 321 paid, so the expected paid total is 311.
            var order = NewOrder(city, no, 1, 11000, 321, 1);
            var b = Admin().Get("order/order_list.aspx");
            // The count line is shown before any search.
            Assert.Contains("订单数：", b.Html);
            b.Post("order/order_list.aspx", "txtKey", order.shipperTel, "btnSearch", "查询");
            Assert.Contains("订单数：1，订单总额：321.00，实付总额：311.00", b.Html);
            Assert.Contains(no, b.Html);
            // the search stays in the session
            Assert.Contains("订单数：1，", b.Get("order/order_list.aspx").Html);
            Assert.Contains("value=\"" + order.shipperTel + "\"", b.Html);
        }

        [Fact]
        public void ExportGivesTheNewestOrdersAsAnExcelFile()
        {
            string no = Unique("X");
            // Created a year ahead, so it is among the newest orders whatever else the table
            // holds.
            NewOrder(Unique("城"), no, 2, 0, 50, 0, o => o.createTime = DateTime.Now.AddYears(1));
            var b = Admin().Get("order/order_list.aspx").Post("order/order_list.aspx", "btnExport", "导出");
            Assert.Equal(System.Net.HttpStatusCode.OK, b.Status);
            // The reply is a file, not an HTML page.
            Assert.DoesNotContain("<html", b.Html);
            Assert.Contains(no, b.Html);
        }

        [Fact]
        public void FollowUpListSearchesTheOrdersWithTheirTotalsAndOffersTheFollowUsers()
        {
            string city = Unique("城"), tel = Tel();
            string followed = Unique("F"), other = Unique("N"), user = Unique("客服");
            // Two orders share one phone, and only the first has a follow user. That user must
            // appear as a dropdown option.
            NewOrder(city, followed, 1, 0, 100, 1, o => { o.shipperTel = tel; o.FollowUser = user; });
            NewOrder(city, other, 1, 0, 200, 1, o => o.shipperTel = tel);
            var b = Admin().Get("other/orderFollow_list.aspx");
            Assert.Contains("<option value=\"" + user + "\">", b.Html);
            b.Post("other/orderFollow_list.aspx", "txtKey", tel, "btnSearch", "查询");
            // 100+200 = 300; paid 90+190 = 280.
            Assert.Contains("订单数：2，订单总额：300.00，实付总额：280.00", b.Html);
            Assert.Contains(followed, b.Html);
            Assert.Contains(other, b.Html);
        }

        [Fact]
        public void UsersOfTheCarLimitedRolesSeeTheOrderLists()
        {
            // the SFCar role on order_list and B_S on orderFollow_list hide the car filters, not the page
            string name = Unique("t"), salt = Common.Utils.GetCheckCode(8);
            // A role id from 1000 up, taken from the clock so runs do not reuse one.
            int role = 1000 + (int)(DateTime.Now.Ticks % 1000000);
            DbHelper.CurrentDb.Execute("insert into RoleValue (role_id,nav_name,action_type) values (@0,'order_list','SFCar'),(@0,'orderFollow_list','B_S')", role);
            // The password is DES-encrypted with the salt, as the login expects.
            new ManagerService().Add(new Manager { user_name = name, real_name = "测试" + name, salt = salt, password = Common.DESEncrypt.Encrypt("pw", salt), role_id = role });
            var b = new Browser().SignIn(name, "pw", "测试" + name);
            Assert.Contains("<title>订单列表</title>", b.Get("order/order_list.aspx").Html);
            Assert.Contains("<title>跟进订单列表</title>", b.Get("other/orderFollow_list.aspx").Html);
        }

        [Fact]
        public void ViewingAnOrderShowsItsStopsEstimateRefusalsCallsTrackAndNearbyWorkers()
        {
            string no = Unique("V"), worker = Unique("工人");
            // A start in 2030, shifted by a clock-derived number of minutes so each run has its
            // own window.
            var start = new DateTime(2030, 1, 1).AddMinutes(DateTime.Now.Ticks % 1000000);
            var order = NewOrder(Unique("城"), no, 3, 0, 80, 0, o => { o.lng = 101.5M; o.lat = 25.5M; o.serviceTime = start; o.serviceCompletedTime = start.AddHours(2); });
            // Track point one hour into the two-hour service window. It is expected on the page as
            // "99.87,21.43-".
            DbHelper.CurrentDb.Insert(new OrderLocation { orderNo = no, lng = 99.87M, lat = 21.43M, insertTime = start.AddHours(1) });
            // The worker has a fresh heartbeat and a point 0.01 from the order, so it is expected
            // among the nearby workers.
            var w = new UserWorker { name = worker, tel = Tel(), HeartWorkTime = DateTime.Now, createTime = DateTime.Now };
            DbHelper.CurrentDb.Insert(w);
            DbHelper.CurrentDb.Insert(new WorkerPoint { userId = w.id, lng = 101.51M, lat = 25.51M, updateTime = DateTime.Now });
            var refuser = new UserBusiness { id = Guid.NewGuid(), name = Unique("司机"), tel = Tel() };
            DbHelper.CurrentDb.Execute("insert into UserBusiness (id,name,tel,createTime) values (@0,@1,@2,@3)", refuser.id, refuser.name, refuser.tel, DateTime.Now);
            // Insert returns the new key, which becomes the log's RefuseId.
            int reason = Convert.ToInt32(DbHelper.CurrentDb.Insert(new OrderRefuseReason { Content = "路太远" + no }));
            DbHelper.CurrentDb.Insert(new OrderRefuseLog { OrderNo = no, UserId = refuser.id.ToString(), RefuseId = reason, CreateTime = DateTime.Now });
            DbHelper.CurrentDb.Insert(new OrderItem { orderNo = no, title = "经停" + no, type = 2, lng = 101.6M, lat = 25.6M });
            DbHelper.CurrentDb.Insert(new OrderEstimate { orderNo = no, totalDistance = 12.5M, totalAmount = 77M, createTime = DateTime.Now });
            // The bind log ties the order to a BindId, and the call log is reached only through
            // that BindId.
            DbHelper.CurrentDb.Insert(new VirtualMobileBindLog { OrderNo = no, BindId = "bind" + no, CreateTime = DateTime.Now });
            DbHelper.CurrentDb.Insert(new VirtualMobileCallLog { BindId = "bind" + no, Caller = "caller" + no, Called = order.shipperTel, CreateTime = DateTime.Now });

            var html = Admin().Get("other/order_edit.aspx?no=" + no).Html;
            Assert.Contains("订单号</th><td>" + no, html);
            Assert.Contains("经停" + no, html);
            // The estimate's 77 is shown with two decimals.
            Assert.Contains("金额 77.00", html);
            Assert.Contains(refuser.name, html);
            Assert.Contains("路太远" + no, html);
            Assert.Contains("caller" + no, html);
            Assert.Contains(worker, html);
            Assert.Contains("99.87,21.43-", html);
            // viewing alone does not offer the submit button
            Assert.DoesNotContain("btnSubmit", html);
        }

        [Fact]
        public void ACallWithoutAKnownBindingIsLoggedFromStartToEnd()
        {
            string call = Unique("C");
            var service = new VirtualMobileALiService();
            // Empty sub_id at the start; at the end a sub_id that no binding has.
            service.CallStart(new CallStartALiRequest { sub_id = "", call_id = call, phone_no = Tel(), peer_no = Tel(), call_time = "2030-01-01 10:00:00" });
            service.CallEnd(new CallEndALiRequest { sub_id = "unknown" + call, call_id = call, start_time = "2030-01-01 10:00:05", release_time = "2030-01-01 10:01:05", release_dir = 1 });

            var log = DbHelper.CurrentDb.FirstOrDefault<VirtualMobileCallLog>("select * from VirtualMobileCallLog where CallId=@0", call);
            Assert.Equal("通话结束", log.StatusMessage);
            // 60 seconds = release 10:01:05 minus start 10:00:05.
            Assert.Equal(60, log.Duration);
            Assert.Equal("正常通话-主叫挂断", log.FinishState);
            Assert.Equal("", log.CallerType);
        }

        [Fact]
        public void EditingAnOrderSavesLogsAndHandsItToAWorkerByPhone()
        {
            string no = Unique("E");
            NewOrder(Unique("城"), no, 3, 0, 60, 0);
            var w = new UserWorker { name = Unique("工人"), tel = Tel(), createTime = DateTime.Now };
            DbHelper.CurrentDb.Insert(w);
            DbHelper.CurrentDb.Insert(new WorkerPoint { userId = w.id, lng = 104.1M, lat = 30.7M, updateTime = DateTime.Now });
            var b = Admin().Get("other/order_edit.aspx?no=" + no + "&isEdit=true");

            // a status change needs a note
            b.Post("other/order_edit.aspx?no=" + no + "&isEdit=true", "ddlStatus", "30601", "btnSubmit", "提交修改");
            Assert.Contains("请先填写状态修改备注信息！", b.Html);
            Assert.Equal(0, new OrderService().GetOrderInfo(no).status);

            // A fresh Get first, so the post carries that page's hidden fields. The worker is
            // chosen by phone in txtSpecialTel.
            b.Get("other/order_edit.aspx?no=" + no + "&isEdit=true").Post("other/order_edit.aspx?no=" + no + "&isEdit=true",
                "ddlStatus", "0", "tbremark", "备注" + no, "ddltousu", "1", "txtSpecialTel", w.tel, "btnSubmit", "提交修改");
            Assert.Contains("修改成功！", b.Html);
            Assert.Contains("../order/order_list.aspx", b.Html);
            var saved = new OrderService().GetOrderInfo(no);
            Assert.Equal("备注" + no, saved.remark2);
            Assert.Equal(1, saved.LockStatus);
            Assert.Equal(w.id, saved.businessId);
            // Although ddlStatus posts 0, handing the order to the worker leaves it stored as
            // 30100 with the worker as businessId.
            Assert.Equal(30100, saved.status);
            // Exactly one Edit log for this order: the refused first post wrote none.
            Assert.Equal(1, DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from ManagerLog where content_key=@0 and action_type='Edit' and contnet_category=2", no));
        }

        [Fact]
        public void OrderMapListsTheCoordinatesOfTheAddressType()
        {
            string no = Unique("M");
            NewOrder(Unique("城"), no, 1, 0, 10);
            // A stop of type 3. The map must show at least 87.65 of its longitude.
            DbHelper.CurrentDb.Insert(new OrderItem { orderNo = no, type = 3, lng = 87.654321M, lat = 43.21M });
            var html = Admin().Get("other/orderMap.aspx?addressType=3").Html;
            Assert.Contains("<span id=\"addressType\">3</span>", html);
            Assert.Contains("87.65", html);
            // A map for a different address type leaves this stop out.
            Assert.DoesNotContain("87.65", Admin().Get("other/orderMap.aspx?addressType=1").Html);
        }

        [Fact]
        public void CancelReasonFilterOffersThePublishedReasonsInOrder()
        {
            string r1 = Unique("原因"), r2 = Unique("原因"), hidden = Unique("原因");
            // r2 is inserted before r1, but sortId puts r1 first. This proves the list follows
            // sortId, not insertion order.
            DbHelper.CurrentDb.Insert(new OrderDictionary { value = r2, type = OrderDictionaryService.CancelType, status = 1, sortId = 2, createTime = DateTime.Now });
            DbHelper.CurrentDb.Insert(new OrderDictionary { value = r1, type = OrderDictionaryService.CancelType, status = 1, sortId = 1, createTime = DateTime.Now });
            // Status 0 keeps the reason out of both the list and the page.
            DbHelper.CurrentDb.Insert(new OrderDictionary { value = hidden, type = OrderDictionaryService.CancelType, status = 0, createTime = DateTime.Now });
            var list = new OrderDictionaryService().GetCancelList().Select(d => d.value).ToList();
            Assert.True(list.IndexOf(r1) >= 0 && list.IndexOf(r1) < list.IndexOf(r2));
            Assert.DoesNotContain(hidden, list);
            var html = Admin().Get("order/order_list.aspx").Html;
            Assert.Contains("<option value=\"" + r2 + "\">", html);
            Assert.DoesNotContain(hidden, html);
        }
    }
}

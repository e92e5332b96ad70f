/*
 * Checks worker, member and deposit admin pages by inserting workers and related rows (comments,
 * orders, VIP periods, levels, tokens) directly, then driving the pages through a signed-in
 * Browser or calling the services behind them. Every worker's phone starts with a per-test prefix,
 * so a key search with that prefix returns only that test's workers. Names carry the same prefix
 * digits so exported .xls bodies can be searched as text. Some checks read service results
 * directly, such as GetWorkerList filters and level lookups, and compare them with what the pages
 * render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Garletix.Common;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Content.Model.UserDepositModel;
using Garletix.Content.Service;
using Garletix.Repository;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// Workers, members and deposits: the worker list and its exports, level refresh, the blacklist toggle,
    /// the members-without-orders and VIP purchase lists, the deposit handler; on rows that each test makes.
    /// </summary>
    [Collection("site")]
    public class WorkerTests
    {
        /// <summary>
        /// Signs in a new session as the administrator account.
        /// </summary>
        private static Browser Admin() => new Browser().SignIn("admin", "admin888", "管理员");

        /// <summary>A phone prefix of the test's own, so that a key search finds only its workers.</summary>
        private static string Prefix() => "17" + (DateTime.Now.Ticks / 10 % 100000000).ToString("D8");

        /// <summary>Names whose UTF-16 bytes are all ASCII ("张三" + digits), so they can be found in an .xls read as text.</summary>
        private static string Name(string prefix, string n) => "张三" + prefix.Substring(6) + n;

        /// <summary>
        /// Inserts a worker with a fresh id in one fixed city and area; set runs before the insert,
        /// so flags such as VIP, lock or deposit are stored with the row.
        /// </summary>
        private static UserWorker NewWorker(string tel, string name, Action<UserWorker> set = null)
        {
            var w = new UserWorker { id = Guid.NewGuid(), tel = tel, name = name, city = "北京市", areaName = "北京市海淀区", createTime = DateTime.Now };
            set?.Invoke(w);
            DbHelper.CurrentDb.Insert(w);
            return w;
        }

        /// <summary>
        /// Raw insert of a status-30800, not-cancelled order with the worker as businessId; the
        /// tests rely on it as one finished order on the worker list and as the order that keeps a
        /// member off the no-order list.
        /// </summary>
        private static void FinishedOrder(Guid workerId) =>
            DbHelper.CurrentDb.Execute("insert into [Order](id,orderNo,businessId,status,cancelStatus,createTime,ordertypes) values(@0,@1,@2,30800,0,@3,3)",
                Guid.NewGuid(), "W" + DateTime.Now.Ticks, workerId, DateTime.Now);

        /// <summary>
        /// A VIP period starting now and lasting the given days at amount 99; the no-order list
        /// shows its days, so 30 appears as 30.00.
        /// </summary>
        private static void VipPeriod(Guid userId, int days) =>
            DbHelper.CurrentDb.Insert(new WorkerVIPSettingCorrelation { id = Guid.NewGuid(), userId = userId, startTime = DateTime.Now, endTime = DateTime.Now.AddDays(days), serviceDays = days, amount = 99, createTime = DateTime.Now });

        /// <summary>
        /// Turns the name into its UTF-16LE bytes and reads them back as UTF-8; for names made by
        /// Name this gives the characters the response text shows where the export holds the name
        /// as UTF-16LE.
        /// </summary>
        private static bool XlsHas(string html, string name) => html.Contains(Encoding.UTF8.GetString(Encoding.Unicode.GetBytes(name)));

        [Fact]
        public void WorkerListShowsCountsRowsBlacklistMarksAndPages()
        {
            // Prefix is ten digits from the clock: Ticks 638000000001234567 gives
            // 63800000000123456, whose last eight digits 00123456 make 1700123456; tel p + "1" is
            // then 11 digits and Name uses the last four, 3456.
            string p = Prefix();
            var a = NewWorker(p + "1", Name(p, "1"), w => { w.isVIPUser = true; w.isSafe = 1; });
            var b = NewWorker(p + "2", Name(p, "2"));
            // Stars 5 and 4 give a's average rating of 4.5, checked in its row below.
            foreach (var star in new[] { 5, 4 })
                DbHelper.CurrentDb.Execute("insert into Comment(id,driverId,star,createTime) values(@0,@1,@2,@3)", Guid.NewGuid(), a.id, star, DateTime.Now);
            FinishedOrder(a.id);
            // Blacklisting b's phone marks b's tel with the blacklist label, while a stays
            // unmarked.
            DbHelper.CurrentDb.Execute("insert into SystemBlackList(Mobile,CreateTime) values(@0,@1)", b.tel, DateTime.Now);

            var browser = Admin().Get("user/worker_list.aspx");
            // The insured-member count on the page must equal the service's own count, since it
            // covers all workers, not only this test's.
            Assert.Contains("会员工人已买保险：<b id=\"safeCount\">" + new UserWorkerService().GetSafeWorkerCount() + "</b>", browser.Html);
            browser.Post("user/worker_list.aspx", "txtKey", p, "btnSearch", "查询");
            // a's row: the name, three cells, one cell of any text, then the rating 4.5 and one
            // finished order.
            Assert.Matches(a.name + "</td>[^/]*/td>[^/]*/td>[^/]*/td>\\s*<td>[^<]*</td>\\s*<td>4.5</td>\\s*<td>1</td>", browser.Html);
            Assert.Matches(b.tel + "<span class=\"black\">黑名单</span>", browser.Html);
            Assert.DoesNotContain(a.tel + "<span", browser.Html);

            // ddIsVipUser 1 keeps only VIP workers, so a stays and b drops out.
            browser.Post("user/worker_list.aspx", "txtKey", p, "ddIsVipUser", "1", "btnSearch", "查询");
            Assert.Contains(a.name, browser.Html);
            Assert.DoesNotContain(b.name, browser.Html);

            // Nine more workers, phones ending 03 to 11, make eleven matches, one more than a page
            // of ten.
            for (int i = 3; i <= 11; i++) NewWorker(p + i.ToString("D2"), Name(p, ((char)('A' + i)).ToString()));
            // ddIsVipUser -1 lifts the VIP filter; the pageSize query then shows ten rows per
            // page, with b on the first page and a pushed to the second.
            browser.Post("user/worker_list.aspx", "txtKey", p, "ddIsVipUser", "-1", "btnSearch", "查询").Get("user/worker_list.aspx?pageSize=10");
            Assert.Contains(b.name, browser.Html);
            Assert.DoesNotContain(a.name, browser.Html);
            Assert.Contains("worker_list.aspx?page=2", browser.Html);
            Assert.Contains(a.name, browser.Get("user/worker_list.aspx?page=2").Html);
        }

        [Fact]
        public void WorkerFiltersSelectTheirRows()
        {
            string p = Prefix();
            var locked = NewWorker(p + "1", Name(p, "1"), w => { w.isBlock = true; w.workerType = 7; });
            var busy = NewWorker(p + "2", Name(p, "2"));
            FinishedOrder(busy.id);
            var once = NewWorker(p + "3", Name(p, "3"));
            VipPeriod(once.id, 30);
            var twice = NewWorker(p + "4", Name(p, "4"));
            VipPeriod(twice.id, 30);
            VipPeriod(twice.id, 60);
            var typeId = Guid.NewGuid();
            new UserWorkerJobCheckService().Insert(new UserWorkerJobCheck { id = Guid.NewGuid(), userid = once.id, workerTypeId = typeId, createTime = DateTime.Now });

            // Runs GetWorkerList with the prefix as name plus one filter, ordered by tel, so ids
            // come back in the order the workers were made.
            Func<string, string, List<Guid>> find = (key, value) => new UserWorkerService()
                .GetWorkerList(1, 10, new Dictionary<string, string> { { "name", p }, { key, value } }, " order by tel").Items.Select(t => t.id).ToList();
            Assert.Equal(new[] { locked.id }, find("islock", "1"));
            Assert.Equal(new[] { locked.id }, find("carType", "7"));
            // recentDay 7|1 keeps every worker except busy, the only one with a finished order.
            Assert.Equal(new[] { locked.id, once.id, twice.id }, find("recentDay", "7|1"));
            // cbvip 1 matches once, with one VIP period, but not twice, with two.
            Assert.Equal(new[] { once.id }, find("cbvip", "1"));
            // worktype matches the job check's workerTypeId, which only once has.
            Assert.Equal(new[] { once.id }, find("worktype", typeId.ToString()));
            // All four share one city, so another city's filter matches none.
            Assert.Empty(find("city", "上海"));
            // The unpaged list with only the name filter holds all four.
            Assert.Equal(4, new UserWorkerService().GetAllWorkerList(new Dictionary<string, string> { { "name", p } }, "").Count);
        }

        [Fact]
        public void ExportsGiveAnXlsOfTheWorkersAndTheListStillOpens()
        {
            string p = Prefix();
            var a = NewWorker(p + "1", Name(p, "1"));
            var browser = Admin().Get("user/worker_list.aspx");
            // Exporting replaces the page body with the .xls, searched with XlsHas; fetching the
            // list again checks the page still renders afterwards.
            browser.Post("user/worker_list.aspx", "txtKey", p, "btnExport", "导出");
            Assert.True(XlsHas(browser.Html, a.name));
            Assert.Contains(a.name, browser.Get("user/worker_list.aspx").Html);
            // Export-all also holds this worker's name.
            browser.Post("user/worker_list.aspx", "txtKey", p, "btnExportAll", "导出全部");
            Assert.True(XlsHas(browser.Html, a.name));
        }

        [Fact]
        public void RefreshingLevelsGivesWorkersTheLevelTheyMeet()
        {
            string p = Prefix();
            var vip = NewWorker(p + "1", Name(p, "1"), w => { w.isVIPUser = true; w.baseInfoStatus = 1; });
            var plain = NewWorker(p + "2", Name(p, "2"), w => w.baseInfoStatus = 1);
            // Level code 9 ties the level to its condition row inserted below.
            var level = new WorkerLeavel { id = Guid.NewGuid(), leavelCode = "9", leavelName = "会员等级" + p };
            DbHelper.CurrentDb.Insert(level);
            // the level's one condition: the worker's phone (so that no other worker meets it)
            DbHelper.CurrentDb.Execute("insert into V_WorkerLeavelInfoStandard(UserLeavel_id,leavelCode,settingItem,settingItemValue,UserLeavelSettingCorrelaton_userLeavelId) values(@0,'9','tel',@1,@2)",
                Guid.NewGuid(), vip.tel, level.id);
            // Both workers start with a link whose level id matches no level row, so the level
            // read back afterwards reflects the refresh.
            foreach (var w in new[] { vip, plain })
                DbHelper.CurrentDb.Execute("insert into UserLeavelCorrelation(id,useId,userLeavelId) values(@0,@1,@2)", Guid.NewGuid(), w.id, Guid.NewGuid());

            // The refresh is posted along with the prefix search, and the page then shows the new
            // level name.
            var browser = Admin().Get("user/worker_list.aspx").Post("user/worker_list.aspx", "txtKey", p, "btnReshedWorkerLeavel", "刷新工人等级");
            Assert.Equal(level.leavelName, new WorkerLeavelService().getLevelModelByUserId(vip.id.ToString())?.leavelName);
            // plain fails the phone condition, so no level is found for it.
            Assert.Null(new WorkerLeavelService().getLevelModelByUserId(plain.id.ToString()));
            Assert.Contains(level.leavelName, browser.Html);
        }

        [Fact]
        public void BlacklistToggleAddsAndDropsTokensThenRemoves()
        {
            string p = Prefix();
            var w = NewWorker(p + "1", Name(p, "1"));
            // The token carries the prefix so the two Redis keys below belong to this test alone.
            string token = "tk" + p;
            new LoginTokenService().Insert(new LoginToken { id = Guid.NewGuid(), uuid = w.id.ToString(), token = token, userType = 3, createTime = DateTime.Now, timeOut = DateTime.Now.AddDays(1) });
            // Two Redis keys for the token, one suffixed with the worker's user type 3; the toggle
            // must delete both so the worker's session ends.
            RedisHelper.Set("token_userid:" + token, "x");
            RedisHelper.Set("token_logintoken:" + token + "_3", "x");
            Func<int> listed = () => DbHelper.CurrentDb.ExecuteScalar<int>("select count(1) from SystemBlackList where Mobile=@0", w.tel);
            var browser = Admin();

            // The first change lists the phone and answers data true.
            Assert.Contains("\"data\":true", browser.Get("ajax/systembacklist.ashx?action=change&mobile=" + w.tel).Html);
            Assert.Equal(1, listed());
            Assert.Null(RedisHelper.Get("token_userid:" + token));
            Assert.Null(RedisHelper.Get("token_logintoken:" + token + "_3"));

            // A second change on the same phone removes it, so the same action toggles both ways.
            browser.Get("ajax/systembacklist.ashx?action=change&mobile=" + w.tel);
            Assert.Equal(0, listed());

            // a phone that is no worker's is listed too
            string tel = w.tel + "9";
            // Appending a digit gives a phone that no worker has.
            Assert.Contains("\"data\":true", browser.Get("ajax/systembacklist.ashx?action=change&mobile=" + tel).Html);
            Assert.Equal(1, DbHelper.CurrentDb.ExecuteScalar<int>("select count(1) from SystemBlackList where Mobile=@0", tel));
        }

        [Fact]
        public void MembersWithoutOrdersListsOnlyMembersWithNoOrder()
        {
            string p = Prefix();
            var idle = NewWorker(p + "1", Name(p, "1"));
            var busy = NewWorker(p + "2", Name(p, "2"));
            // Both hold a 30-day VIP period; only busy has a finished order, which keeps it off
            // the list.
            VipPeriod(idle.id, 30);
            VipPeriod(busy.id, 30);
            FinishedOrder(busy.id);

            var browser = Admin().Get("other/memberCenter/WorkermemberNoOrder_list.aspx");
            // Searching by phone finds idle's row with its 30 service days shown as 30.00.
            browser.Post("other/memberCenter/WorkermemberNoOrder_list.aspx", "txtKey", idle.tel, "btnSearch", "查询");
            Assert.Contains("<td>" + idle.name + "</td>", browser.Html);
            Assert.Contains("<td>30.00</td>", browser.Html);
            browser.Post("other/memberCenter/WorkermemberNoOrder_list.aspx", "txtKey", busy.tel, "btnSearch", "查询");
            Assert.DoesNotContain(busy.name, browser.Html);
        }

        [Fact]
        public void MembersWithoutOrdersOfACityOutsideTheManagersAreaAreNoneAlsoWithADate()
        {
            // a manager limited to an area: a city outside it sends mycity=1, then the date's parameter
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 12), salt = Utils.GetCheckCode(8);
            // The manager's password is stored DES-encrypted with its salt, and areaname limits
            // the manager to one city's area.
            new ManagerService().Add(new Manager { user_name = name, real_name = "测试" + name, salt = salt, password = DESEncrypt.Encrypt("pw", salt), areaname = "深圳市" });
            // A fresh level-2 city that lies outside the manager's area.
            var city = new City { name = "测" + name.Substring(1, 4) + "市", level = 2 };
            DbHelper.CurrentDb.Insert(city);
            var browser = new Browser().SignIn(name, "pw", "测试" + name).Get("other/memberCenter/WorkermemberNoOrder_list.aspx");
            // isCheckArea with hfCity set plus a start date must still render the page with status
            // 200.
            browser.Post("other/memberCenter/WorkermemberNoOrder_list.aspx", "isCheckArea", "on", "hfCity", city.id.ToString(), "txtStar", "2026-01-01", "btnSearch", "查询");
            Assert.Equal(HttpStatusCode.OK, browser.Status);
            // Every worker name made by these tests starts with the same two characters, so no row
            // begins with them.
            Assert.DoesNotMatch("<td>张三", browser.Html);
        }

        [Fact]
        public void VipPurchaseRecordsShowTotalsRowsAndExport()
        {
            string p = Prefix();
            // driver is a UserBusiness whose row is inserted with raw SQL from these fields.
            var driver = new UserBusiness { id = Guid.NewGuid(), name = Name(p, "1"), tel = p + "1" };
            DbHelper.CurrentDb.Execute("insert into UserBusiness(id,name,tel,city,createTime) values(@0,@1,@2,'北京市',@3)", driver.id, driver.name, driver.tel, DateTime.Now);
            // Two purchases: 300 with orderTypes 1, and 500 with orderTypes 2 tied to a VIP grant
            // with fixed start and end times.
            new UserVIPSnapBuyLogService().Insert(new UserVIPSnapBuyLog { id = Guid.NewGuid(), userId = driver.id, amount = 300, serviceDays = 30, orderTypes = 1, createTime = DateTime.Now });
            var grant = new UserVIPSettingCorrelation { id = Guid.NewGuid(), userId = driver.id, startTime = DateTime.Parse("2026-04-01 13:15:00"), endTime = DateTime.Parse("2026-05-31 14:45:00"), createTime = DateTime.Now };
            new UserVIPSettingCorrelationService().Insert(grant);
            new UserVIPSnapBuyLogService().Insert(new UserVIPSnapBuyLog { id = Guid.NewGuid(), userId = driver.id, amount = 500, serviceDays = 60, orderTypes = 2, createTime = DateTime.Now, userVIPSettingCorrelationId = grant.id });
            // The total is read with no filter; the page shows that same figure while its rows are
            // filtered.
            decimal total = new UserVIPSnapBuyLogService().GetTotalAmount(null);

            var browser = Admin().Get("other/memberCenter/UserVipSnapBuyMember_list.aspx");
            // ddlFreeType 2 keeps the orderTypes 2 purchase, 500.00, and drops the 300.00 one.
            browser.Post("other/memberCenter/UserVipSnapBuyMember_list.aspx", "txtKey", driver.tel, "ddlFreeType", "2", "btnSearch", "查询");
            Assert.Contains("总金额：<b id=\"totalSumAmount\">" + total.ToString("0.00") + "</b>", browser.Html);
            Assert.Contains("<td>" + driver.name + "</td>", browser.Html);
            Assert.Contains("<td>500.00</td>", browser.Html);
            Assert.DoesNotContain("<td>300.00</td>", browser.Html);
            // The export holds the driver's name and the grant's start and end times.
            browser.Post("other/memberCenter/UserVipSnapBuyMember_list.aspx", "txtKey", driver.tel, "btnExport", "导出");
            Assert.True(XlsHas(browser.Html, driver.name));
            // the start and end of the grant that the purchase made
            Assert.Contains("13:15:00", browser.Html);
            Assert.Contains("14:45:00", browser.Html);
        }

        [Fact]
        public void DepositDeductionRefusesAShortBalanceAndWritesATransactionOtherwise()
        {
            string p = Prefix();
            // The worker starts with a deposit balance of 50 and status 1.
            var w = NewWorker(p + "1", Name(p, "1"), x => { x.DepositBalance = 50; x.DepositStatus = 1; });
            string id = w.id.ToString(), url = "cyvaria/Deposit.ashx?action=";
            // Reads the worker's deposit transactions, of which there are none before the first
            // successful deduction.
            Func<List<UserDepositTransaction>> rows = () => DbHelper.CurrentDb.Fetch<UserDepositTransaction>("select * from UserDepositTransaction where UserId=@0", id);
            var browser = Admin();
            Assert.Contains("\"tel\":\"" + w.tel + "\"", browser.Get(url + "info&id=" + id).Html);

            // 80 exceeds the balance of 50, so it is refused and neither the balance nor the
            // transactions change.
            Assert.Contains("保证金余额不足", browser.Post(url + "setbalance", "id", id, "consumeBalance", "80", "reson", "损坏").Html);
            Assert.Equal(50m, new UserWorkerService().GetById(id).DepositBalance);
            Assert.Empty(rows());

            // 30 fits: the balance drops to 50 - 30 = 20, the status becomes 2, and one
            // transaction records amount 30, before 50, after 20.
            Assert.Contains("扣款成功", browser.Post(url + "setbalance", "id", id, "consumeBalance", "30", "reson", "损坏").Html);
            var after = new UserWorkerService().GetById(id);
            Assert.Equal(20m, after.DepositBalance);
            Assert.Equal(2, after.DepositStatus);
            var t = Assert.Single(rows());
            Assert.Equal(new[] { 30m, 50m, 20m }, new[] { t.Amount, t.BeforeBalance, t.AfterBalance });
            // The reason posted as reson comes back as the transaction's Remark.
            Assert.Contains("\"Remark\":\"损坏\"", browser.Get(url + "list&id=" + id).Html);

            // needPay 1 sets status 4; needPay 0, posted without a reason, sets NotNeedPay.
            browser.Post(url + "changeneedpay", "id", id, "needPay", "1", "reson", "需补缴");
            Assert.Equal(4, new UserWorkerService().GetById(id).DepositStatus);
            browser.Post(url + "changeneedpay", "id", id, "needPay", "0");
            Assert.Equal((int)Garletix.Content.DTEnums.EnumDepositStatus.NotNeedPay, new UserWorkerService().GetById(id).DepositStatus);
        }
    }
}

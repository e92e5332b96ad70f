using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// Settings, sensitive words, withdrawals, invoices and the static pages, driven on the running site
    /// as the seeded admin, on rows that each test makes with its own unique values.
    /// </summary>
    [Collection("site")]
    public class SettingsTests
    {
        private static readonly Lazy<Browser> admin = new Lazy<Browser>(() => new Browser().SignIn("admin", "admin888", "管理员"));
        private static Browser Admin => admin.Value;
        private static string Tag(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        private static int Count(string html, string cell) => Regex.Matches(html, "<td>" + Regex.Escape(cell) + "</td>").Count;
        private static string Figure(string html, string label) => Regex.Match(html, label + "：([0-9.]+)").Groups[1].Value;

        [Fact]
        public void SystemSettingsAreSavedLoggedAndShownAgain()
        {
            // the rows themselves: this process's cached values are as fresh as the update-time row's second
            Func<string, string> value = key => DbHelper.CurrentDb.ExecuteScalar<string>("select [value] from [Setting] where [key]=@0", key);
            var original = new Dictionary<string, string>();
            foreach (var key in new[] { "web:tel", "web:email", "web:bank", "web:bank1", "web:bankno", "web:account", "web:percen", "web:open" }) original[key] = value(key);
            string tel = Tag("0571-");
            Func<int> logCount = () => DbHelper.CurrentDb.ExecuteScalar<int>("select count(1) from ManagerLog where user_name=@0 and remark=@1", "admin", "修改系统设置");
            int logs = logCount();
            try
            {
                var b = Admin.Get("manager/sys_set.aspx").Post("manager/sys_set.aspx", "txtTel", tel, "txtEmail", "kf@example.com", "txtBank", "银行",
                    "txtBank1", "支行", "txtBankNo", "6222", "txtAccount", "公司", "txtPercen", "7", "rbOpen", "0", "btnSubmit", "提交保存");
                Assert.Contains("修改成功！", b.Html);
                Assert.Equal(tel, value("web:tel"));
                Assert.Equal("0", value("web:open"));
                Assert.Equal(logs + 1, logCount());
                Assert.Contains("value=\"" + tel + "\"", Admin.Get("manager/sys_set.aspx").Html);
            }
            finally
            {
                new SettingService().SaveValues(original);
            }
        }

        [Fact]
        public void SensitiveWordsAreReadFromAndSavedToTheFileThatTheSettingNames()
        {
            string file = Path.Combine(Browser.SiteFolder, "App_Data", "sensitive.txt"), original = File.ReadAllText(file);
            string word = Tag("词");
            try
            {
                var b = Admin.Get("manager/sysRubbishWords_Edit.aspx").Post("manager/sysRubbishWords_Edit.aspx", "txtTel", word, "btnSubmit", "提交保存");
                Assert.Contains("修改成功！", b.Html);
                Assert.Equal(word, File.ReadAllText(file));
                Assert.Contains(word + "</textarea>", Admin.Get("manager/sysRubbishWords_Edit.aspx").Html);
            }
            finally
            {
                File.WriteAllText(file, original);
            }
        }

        /// <summary>A driver of the test's own with four withdrawals: approved and transferred, pending, approved
        /// and not yet transferred, refused.</summary>
        private static string NewDriverWithWithdrawals()
        {
            string name = Tag("wd");
            var driver = Guid.NewGuid();
            DbHelper.CurrentDb.Execute("insert into UserBusiness (id, name, tel, city) values (@0, @1, @2, @3)", driver, name, "138" + DateTime.Now.Ticks % 100000000, "测试市");
            foreach (var (amount, bank, created, apply, deal) in new[]
            {
                (100m, "支付宝", "2026-03-10 10:00:00", 2, 2), (30m, "微信", "2026-03-11 23:30:00", 1, 1),
                (7m, "微信", "2026-03-11 08:00:00", 2, 1), (5m, "微信", "2026-03-09 09:00:00", 3, 1),
            })
            {
                DbHelper.CurrentDb.Insert(new Withdraw { userId = driver, amount = amount, bankName = bank, bankNo = name + "no", bankUser = "持有人",
                    createTime = DateTime.Parse(created), applyStatus = apply, dealStatus = deal });
            }
            return name;
        }

        private static Browser SearchWithdrawals(string name, string bank = "0", string apply = "0", string star = "", string end = "") =>
            Admin.Get("other/withdraw_list.aspx").Post("other/withdraw_list.aspx", "txtKey", name, "ddlbankName", bank, "ddlApplyStatus", apply,
                "txtStar", star, "txtEnd", end, "btnSearch", "查询");

        [Fact]
        public void WithdrawalsAreFilteredAndTotalledByApplyStatusAndDates()
        {
            string name = NewDriverWithWithdrawals();

            var b = SearchWithdrawals(name);
            Assert.Equal(4, Count(b.Html, name));
            Assert.Equal(4, Count(b.Html, "测试市"));
            // transferred: approved and paid; not withdrawn: neither approved nor paid (pending and refused)
            Assert.Equal("100.00", Figure(b.Html, "已提现"));
            Assert.Equal("35.00", Figure(b.Html, "未提现"));

            // the end day is included whole; the day before the start is not
            b = SearchWithdrawals(name, star: "2026-03-10", end: "2026-03-11");
            Assert.Equal(3, Count(b.Html, name));
            Assert.Equal("100.00", Figure(b.Html, "已提现"));
            Assert.Equal("30.00", Figure(b.Html, "未提现"));

            b = SearchWithdrawals(name, apply: "2");
            Assert.Equal(2, Count(b.Html, "同意"));
            Assert.Equal("0.00", Figure(b.Html, "未提现"));

            b = SearchWithdrawals(name, bank: "支付宝");
            Assert.Equal(1, Count(b.Html, name));
        }

        [Fact]
        public void WithdrawalsPageSizeComesFromTxtPageNumAndThePagerTurnsPages()
        {
            string name = NewDriverWithWithdrawals();
            SearchWithdrawals(name).Post("other/withdraw_list.aspx", "__EVENTTARGET", "txtPageNum", "txtPageNum", "3",
                "txtKey", name, "ddlbankName", "0", "ddlApplyStatus", "0", "txtStar", "", "txtEnd", "");
            try
            {
                var b = Admin.Get("other/withdraw_list.aspx");
                Assert.Equal(3, Count(b.Html, name));
                Assert.Contains("withdraw_list.aspx?page=2", b.Html);
                Assert.Equal(1, Count(Admin.Get("other/withdraw_list.aspx?page=2").Html, name));
                // a search from the second page opens on the first
                Assert.Equal(3, Count(Admin.Post("other/withdraw_list.aspx?page=2", "txtKey", name, "ddlbankName", "0", "ddlApplyStatus", "0",
                    "txtStar", "", "txtEnd", "", "btnSearch", "查询").Html, name));
            }
            finally
            {
                Admin.Get("other/withdraw_list.aspx").Post("other/withdraw_list.aspx", "__EVENTTARGET", "txtPageNum", "txtPageNum", "10");
            }
        }

        [Fact]
        public void WithdrawalsExportAsAnExcelFileOfTheSearchedDriver()
        {
            string name = NewDriverWithWithdrawals(), other = NewDriverWithWithdrawals();
            var b = SearchWithdrawals(name).Post("other/withdraw_list.aspx", "txtKey", name, "ddlbankName", "0", "ddlApplyStatus", "0",
                "txtStar", "", "txtEnd", "", "btnExport", "导出Excel");
            Assert.Equal(System.Net.HttpStatusCode.OK, b.Status);
            Assert.DoesNotContain("<html", b.Html);
            // the sheet's plain-letter strings stand in the file as they are
            Assert.Contains(name + "no", b.Html);
            Assert.DoesNotContain(other, b.Html);
            // the list opens again with the search that the export kept
            Assert.Equal(4, Count(Admin.Get("other/withdraw_list.aspx").Html, name + "no"));

            // from the list's second page, with an apply status and an end day: the rows of that status up to the end of that day
            b = SearchWithdrawals(name, apply: "1", end: "2026-03-11").Post("other/withdraw_list.aspx?page=2", "txtKey", name, "ddlbankName", "0", "ddlApplyStatus", "1",
                "txtStar", "", "txtEnd", "2026-03-11", "btnExport", "导出Excel");
            Assert.Contains("23:30:00", b.Html);
            Assert.DoesNotContain("10:00:00", b.Html);
        }

        /// <summary>Two invoices of the test's own: one titled with a city's name, one plain; returns the tag both carry and the city's id.</summary>
        private static (string tag, long city, string tel) NewInvoices()
        {
            string tag = Tag("inv"), core = "测" + tag.Substring(3, 4), tel = "139" + DateTime.Now.Ticks % 100000000;
            var city = new City { name = core + "市", level = 2 };
            DbHelper.CurrentDb.Insert(city);
            DbHelper.CurrentDb.Insert(new Invoice { title = tag + core + "公司", type = 1, amount = 88.5m, userTel = tel, status = 2, category = 2, createTime = DateTime.Parse("2026-03-10 10:00:00") });
            DbHelper.CurrentDb.Insert(new Invoice { title = tag + "B", type = 2, amount = 11.5m, userTel = tel + "2", status = 1, category = 1, createTime = DateTime.Parse("2026-03-12 23:00:00") });
            return (tag, city.id, tel);
        }

        private static Browser SearchInvoices(string key, string star = "", string end = "", string city = null, Browser b = null)
        {
            var fields = new List<string> { "txtKey", key, "txtStar", star, "txtEnd", end, "hfCity", city ?? "0", "btnSearch", "查询" };
            if (city != null) fields.AddRange(new[] { "isCheckArea", "on" });
            return (b ?? Admin).Get("other/followuser_list.aspx").Post("other/followuser_list.aspx", fields.ToArray());
        }

        [Fact]
        public void InvoicesAreFilteredByKeyDatesAndCityWithTheirTotal()
        {
            var (tag, city, _) = NewInvoices();

            var b = SearchInvoices(tag);
            Assert.Equal(2, Regex.Matches(b.Html, "<td>" + tag).Count);
            Assert.Equal("100.00", Figure(b.Html, "发票总额"));
            Assert.Equal(1, Count(b.Html, "已处理"));

            // the end day is included whole
            b = SearchInvoices(tag, "2026-03-11", "2026-03-12");
            Assert.Equal(1, Count(b.Html, tag + "B"));
            Assert.Equal("11.50", Figure(b.Html, "发票总额"));

            // the city's name without 市, in the title; the session keeps the city filter on, so a browser of its own
            b = SearchInvoices(tag, city: city.ToString(), b: new Browser().SignIn("admin", "admin888", "管理员"));
            Assert.Equal(0, Count(b.Html, tag + "B"));
            Assert.Equal("88.50", Figure(b.Html, "发票总额"));
        }

        [Fact]
        public void InvoicesExportAsAnExcelFileOfTheInvoicesInTheDates()
        {
            var (tag, _, tel) = NewInvoices();
            var b = SearchInvoices(tag, "2026-03-11", "2026-03-12").Post("other/followuser_list.aspx", "txtStar", "2026-03-11", "txtEnd", "2026-03-12", "btnExport", "导出Excel");
            Assert.DoesNotContain("<html", b.Html);
            // the end day is included whole; the invoice before the start is not: its phone is only in the other's
            Assert.Contains(tag + "B", b.Html);
            Assert.Equal(1, Regex.Matches(b.Html, tel).Count);
        }

        [Fact]
        public void StaticPagesOpen()
        {
            Assert.Contains("<title>友盟统计</title>", Admin.Get("other/youmeng_list.aspx").Html);
            Assert.Contains("<title>功夫管理</title>", Admin.Get("other/gongfu_manage.aspx").Html);
        }
    }
}

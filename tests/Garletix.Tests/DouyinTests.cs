/*
 * Drives the admin Douyin order handler and the WeChat scan-pay notice page over HTTP against the
 * running site, and checks both the JSON or XML replies and the database rows afterwards. Rows are
 * seeded directly through DbHelper.CurrentDb and tagged with the per-run Unique suffix, so
 * searches match only this run's data. Before a refund can succeed, the refund test makes a local
 * HTTP call on port 8090. The notice test has to give the site a signing key: it writes
 * App_Data/local.config, touches Web.config so the site restarts, and polls with Probe until the
 * new setting answers, then restores the previous file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Garletix.Content.Model;
using Garletix.Repository;
using Newtonsoft.Json.Linq;
using WxPayAPI;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// Douyin orders, their payments and refunds (ajax/DyOrder.ashx), and the WeChat scan-pay notice, on the running site.
    /// </summary>
    [Collection("site")]
    public class DouyinTests
    {
        /// <summary>
        /// Callers append the action name and its query string to this prefix.
        /// </summary>
        private const string Handler = "ajax/DyOrder.ashx?action=";
        private const string Notice = Browser.Site + "Garletix/Web/payment/WxScanNotify.aspx";
        /// <summary>
        /// Ten hex characters of a new Guid, fixed for the class because it is static; every order
        /// number, transaction number and name built from it, such as "DYL" + Unique, is new in
        /// each run.
        /// </summary>
        private static readonly string Unique = Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Each call signs in a new Browser, so tests in this class never share a session.
        /// </summary>
        private static Browser Admin() => new Browser().SignIn("admin", "admin888", "管理员");

        /// <summary>
        /// Parses the last response body of the browser, so it throws if the handler answered with
        /// anything that is not JSON.
        /// </summary>
        private static JObject Json(Browser b) => JObject.Parse(b.Html);

        /// <summary>A 'dy' payment of the order (status 1 = paid).</summary>
        private static OrderTransactionLog NewPayment(string orderNo, string transactionNo, int minutesAgo, string flag = "dy")
        {
            // outno is derived from the transaction number, insertTime is set minutesAgo in the
            // past so tests can control ordering, and flag defaults to "dy"; passing "wx" seeds a
            // payment the Douyin lists must skip.
            var log = new OrderTransactionLog { orderNo = orderNo, transactionNo = transactionNo, outno = "OUT" + transactionNo, status = 1, flag = flag, payAmount = 12.34m, insertTime = DateTime.Now.AddMinutes(-minutesAgo) };
            // The refund test reads log.id after this insert to address the payment.
            DbHelper.CurrentDb.Insert(log);
            return log;
        }

        [Fact]
        public void ListGivesDouyinOrdersWithTypeCarAndRefundable()
        {
            // "17" plus the last nine digits of the tick count, zero-padded; for example, ticks
            // ending in 000123456 give 17000123456.
            string tel = "17" + (DateTime.Now.Ticks % 1000000000).ToString("D9");
            // Next(99999) returns 0..99998, so the code falls in 900000..999998.
            int code = 900000 + new Random().Next(99999);
            DbHelper.CurrentDb.Insert(new WorkerTypeDictionary { code = code, name = "搬家工" + Unique });
            DbHelper.CurrentDb.Insert(new Order { orderNo = "DYL" + Unique, shipperTel = tel, TerminalType = 8, OrderTypes = 1, MoveHomeType = 1, carType = code, isPay = 1, status = 11000, createTime = DateTime.Now, bookTime = DateTime.Now });
            // Shares the phone but has a different TerminalType and no payment, and the dataCount
            // of 1 below shows it is left out.
            DbHelper.CurrentDb.Insert(new Order { orderNo = "APP" + Unique, shipperTel = tel, TerminalType = 1, createTime = DateTime.Now, bookTime = DateTime.Now });
            NewPayment("DYL" + Unique, "TL" + Unique, 1);

            // The list is searched by phone, and the row's JobName must come from the
            // WorkerTypeDictionary entry that carType points at.
            var list = Json(Admin().Get(Handler + "list&page=1&limit=10&searchKwd=" + tel));
            Assert.Equal(1, (int)list["dataCount"]);
            var row = list["data"][0];
            Assert.Equal("DYL" + Unique, (string)row["orderNo"]);
            Assert.Equal("计量模式", (string)row["amountType"]);
            Assert.Equal("搬家工" + Unique, (string)row["JobName"]);
            Assert.Equal("支付完成", (string)row["status"]);
            Assert.True((bool)row["CanRefund"]);
        }

        [Fact]
        public void PaymentsOfAnOrderAreItsDouyinOnesNewestFirst()
        {
            string orderNo = "DYP" + Unique;
            NewPayment(orderNo, "TP1" + Unique, 5);
            NewPayment(orderNo, "TP2" + Unique, 1);
            // This payment is the newest, yet it must not appear because its flag is "wx".
            NewPayment(orderNo, "TPW" + Unique, 0, "wx");

            var list = Json(Admin().Get(Handler + "alist&orderno=" + orderNo));
            // TP2, paid 1 minute ago, comes before TP1, paid 5 minutes ago.
            Assert.Equal(new[] { "TP2" + Unique, "TP1" + Unique }, list["data"].Select(t => (string)t["transactionNo"]).ToArray());
        }

        [Fact]
        public void RefundRefusedLeavesThePaymentAcceptedMarksItRefunded()
        {
            var payment = NewPayment("DYR" + Unique, "TR" + Unique, 1);
            var b = Admin();
            // Re-reads the row from the database on each call, so the assertions see what the
            // handler wrote rather than the in-memory payment.
            Func<OrderTransactionLog> read = () => DbHelper.CurrentDb.FirstOrDefault<OrderTransactionLog>("where id=@0", payment.id);

            // Without an accept first, the refund attempt returns code 1 and leaves isRefund and
            // refundTime untouched.
            b.Post(Handler + "refund", "transactionId", payment.id.ToString());
            Assert.Equal(1, (int)Json(b)["code"]);
            Assert.False(read().isRefund);
            Assert.Null(read().refundTime);

            // the Douyin stand-in accepts a refund only when the test names it
            Action accept = () =>
            {
                using (var client = new HttpClient())
                    client.PostAsync("http://127.0.0.1:8090/douyin/accept?out_refund_no=TR" + Unique, new StringContent("")).Result.EnsureSuccessStatusCode();
            };
            accept();
            // After accept, the same request marks the payment refunded and stamps refundTime.
            b.Post(Handler + "refund", "transactionId", payment.id.ToString());
            Assert.True(read().isRefund);
            Assert.NotNull(read().refundTime);

            // a refunded payment is not refunded again, even where Douyin would accept it
            accept();
            b.Post(Handler + "refund", "transactionId", payment.id.ToString());
            Assert.Equal(1, (int)Json(b)["code"]);
        }

        /// <summary>
        /// Posts raw XML to the notice page and blocks on .Result for the reply body.
        /// </summary>
        private static string Send(string xml)
        {
            using (var client = new HttpClient())
                return client.PostAsync(Notice, new StringContent(xml)).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>A SUCCESS notice signed with KEY, without transaction_id: the site says whether WxPayKey is unset, another key or KEY.</summary>
        private static string Probe(string key)
        {
            // No transaction_id is set, so this reply only reflects the key check and never
            // credits anything.
            var probe = new WxPayData();
            probe.SetValue("return_code", "SUCCESS");
            probe.SetValue("sign", probe.MakeSign(key));
            return Send(probe.ToXml());
        }

        /// <summary>Writes the site's App_Data/local.config (null: deletes it; README) and waits until the restarted site reads it.</summary>
        private static void SetLocalConfig(string path, string content, string key, Func<string, bool> read)
        {
            // A null content removes the file, so the site falls back to having no local override.
            if (content == null) File.Delete(path);
            else File.WriteAllText(path, content);
            // Changing Web.config's write time makes ASP.NET restart the application, which then
            // rereads App_Data/local.config.
            File.SetLastWriteTimeUtc(Path.Combine(Path.GetDirectoryName(path), "..", "Web.config"), DateTime.UtcNow);
            // Up to 100 probes, 200 ms apart, which is about 20 seconds; the loop stops early once
            // read accepts the reply and returns without error when tries run out.
            for (int i = 0; i < 100 && !read(Probe(key)); i++) Thread.Sleep(200);
        }

        [Fact]
        public void ScanNoticeCreditsTheDriverOnce()
        {
            // The notice is signed with a per-run key, so it only validates after the site has
            // loaded this exact key.
            string key = "k" + Unique, transactionId = "WX" + Unique;
            // Starting balances are 100/100/10/10; one credit of 50 should give 150/150/60/60.
            var business = new UserBusiness { name = "司机" + Unique, totalAmount = 100, totalBalance = 100, offBalance = 10, offAmount = 10 };
            DbHelper.CurrentDb.Insert(business);
            var scan = new ScanOrder { no = "SC" + Unique, userId = business.id, amount = 50, createTime = DateTime.Now };
            DbHelper.CurrentDb.Insert(scan);
            var notice = new WxPayData();
            notice.SetValue("return_code", "SUCCESS");
            notice.SetValue("result_code", "SUCCESS");
            notice.SetValue("out_trade_no", scan.no);
            notice.SetValue("transaction_id", transactionId);
            // total_fee is in fen, so 5000 equals the order's amount of 50.
            notice.SetValue("total_fee", "5000");
            // The signature is computed last, over all the fields set above.
            notice.SetValue("sign", notice.MakeSign(key));

            string local = Path.Combine(Browser.SiteFolder, "App_Data", "local.config");
            string before = File.Exists(local) ? File.ReadAllText(local) : null;
            if (before != null && before.Contains("DouyinTests")) SetLocalConfig(local, before = null, key, a => a.Contains("WxPayKey")); // left by a killed run
            // The current configuration's reply, kept so the finally block can tell when the
            // restore has taken effect.
            string probeBefore = Probe(key);
            try
            {
                // Waits until the probe gives the reply the summary of Probe describes for a site
                // that holds KEY.
                SetLocalConfig(local, "<appSettings><!-- DouyinTests --><add key=\"WxPayKey\" value=\"" + key + "\" /></appSettings>", key, a => a.Contains("订单号不存在"));
                Assert.Contains("<return_code><![CDATA[SUCCESS]]></return_code>", Send(notice.ToXml()));
                // The same notice is sent a second time; it must still answer SUCCESS, while
                // payCount 1 and the single AccountLog below show it was credited only once.
                Assert.Contains("<return_code><![CDATA[SUCCESS]]></return_code>", Send(notice.ToXml()));
            }
            finally
            {
                // Runs even when an assertion above fails, so the site does not keep the test key.
                SetLocalConfig(local, before, key, a => a == probeBefore);
            }

            Assert.Equal(1, DbHelper.CurrentDb.FirstOrDefault<ScanOrder>("where Id=@0", scan.Id).payCount);
            var credited = DbHelper.CurrentDb.FirstOrDefault<UserBusiness>("where id=@0", business.id);
            Assert.Equal(new[] { 150m, 150m, 60m, 60m }, new[] { credited.totalAmount, credited.totalBalance, credited.offBalance, credited.offAmount });
            var log = DbHelper.CurrentDb.Fetch<AccountLog>("where orderNo=@0", scan.no).Single();
            // The log records the credited amount, the WeChat transaction id as remark, and the
            // balance after crediting (100 + 50).
            Assert.Equal(new object[] { 50m, transactionId, 150m }, new object[] { log.amount, log.remark, log.totalBalance });
        }

        [Fact]
        public void NoticeWithoutTransactionIdFails()
        {
            // Both sides are compared as whole strings, so the reply's exact XML layout, including
            // CDATA, is part of what is checked.
            Assert.Equal("<xml><return_code><![CDATA[FAIL]]></return_code><return_msg><![CDATA[支付结果中微信订单号不存在]]></return_msg></xml>",
                Send("<xml><return_code>FAIL</return_code><return_msg>error</return_msg></xml>"));
        }
    }
}

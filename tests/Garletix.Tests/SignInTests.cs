/*
 * Drives the admin site over HTTP and tests its login. Browser keeps cookies and follows no
 * redirects, so tests can read the status and Location of a redirect. Each Get or Post reads the
 * reply and keeps the page's WebForms hidden fields, and the next Post sends them back with the
 * given fields; this is why posts usually follow a Get of the same page. SignIn asks for a code,
 * polls the outbox log for it, then logs in. SignInTests build managers of their own with
 * NewManager and check messages, logs, logout and lockout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using Xunit;

namespace Garletix.Tests
{
    /// <summary>
    /// A browser on the running site (./start.sh --site, as .ci/run does): WebForms postbacks with
    /// the page's hidden fields, cookies kept, the login code read from the outbox.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// Base of every request; pages are given relative to it.
        /// </summary>
        public const string Site = "http://127.0.0.1:8080/admin/";
        private readonly HttpClient client;
        /// <summary>
        /// Hidden fields of the last page read; each response replaces them.
        /// </summary>
        private Dictionary<string, string> hidden = new Dictionary<string, string>();
        public string Html { get; private set; }
        public HttpStatusCode Status { get; private set; }
        public string Location { get; private set; }

        public Browser()
        {
            // Redirects are not followed, so a 302 after login stays in Status and Location.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
            // index.aspx sends browsers it does not know to ie6update.html
            client.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36");
        }

        /// <summary>
        /// Only hidden inputs named "__" plus capitals are kept, in that exact attribute order,
        /// with values HTML-decoded.
        /// </summary>
        private void Read(HttpResponseMessage response)
        {
            Status = response.StatusCode;
            Location = response.Headers.Location?.ToString();
            Html = response.Content.ReadAsStringAsync().Result;
            hidden = Regex.Matches(Html, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        }

        public Browser Get(string page)
        {
            // .Result blocks, and a refused connection arrives wrapped in an AggregateException.
            try { Read(client.GetAsync(Site + page).Result); }
            catch (AggregateException e) { throw new Exception("the site does not answer: start it with ./start.sh --site", e); }
            return this;
        }

        /// <summary>Posts the form of the last page back with these fields.</summary>
        public Browser Post(string page, params string[] fields)
        {
            // Starts from the last page's hidden fields. fields are name/value pairs that add
            // fields or overwrite them, so the count must be even.
            var form = new Dictionary<string, string>(hidden);
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            Read(client.PostAsync(Site + page, new FormUrlEncodedContent(form)).Result);
            return this;
        }

        /// <summary>
        /// Text of the msgtip div, or "" when the page has none.
        /// </summary>
        public string Tip => Regex.Match(Html, "<div id=\"msgtip\" class=\"tip\">([^<]*)</div>").Groups[1].Value;

        /// <summary>
        /// The Get loads the login page's hidden fields for the postback.
        /// </summary>
        public Browser SendCode(string userName) => Get("login.aspx").Post("login.aspx", "txtUserName", userName, "btnSendCode", "发送验证码");

        public Browser Login(string userName, string password, string code) =>
            Post("login.aspx", "txtUserName", userName, "txtPassword", password, "txtCode", code, "btnSubmit", "登录");

        /// <summary>The site's folder in this checkout (003_GarletixWebadmin/src).</summary>
        public static string SiteFolder
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Garletix.sln"))) dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
                return Path.Combine(dir, "003_GarletixWebadmin", "src");
            }
        }

        /// <summary>The newest code sent by the DingTalk robot for this manager (real_name), as a person reads it.</summary>
        public static string LastCode(string realName)
        {
            string outbox = Path.Combine(SiteFolder, "App_Data", "outbox", "dingtalk.log");
            // Polls up to 50 times, 100 ms apart (about five seconds), and returns null if no line
            // appears. The space after the name keeps one name from matching a longer one.
            for (int i = 0; i < 50; i++)
            {
                var line = File.Exists(outbox) ? File.ReadAllLines(outbox).LastOrDefault(l => l.Contains("操作用户：" + realName + " ")) : null;
                // The code is the first word after "验证码：" on the newest matching line.
                if (line != null) return Regex.Match(line, "验证码：(\\w+)").Groups[1].Value;
                Thread.Sleep(100);
            }
            return null;
        }

        public Browser SignIn(string userName, string password, string realName)
        {
            // Each sign-in asks for a new code, so the code read is the one just sent.
            SendCode(userName);
            return Login(userName, password, LastCode(realName));
        }
    }

    /// <summary>
    /// Classes marked "site" share this collection, so xUnit never runs their tests in parallel.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection { }

    [Collection("site")]
    public class SignInTests
    {
        /// <summary>A manager of the test's own (unique name), password stored as ManagerService.GetModel(…, true) expects.</summary>
        private static Manager NewManager(string password, int isLock = 0)
        {
            // "t" plus twelve hex characters, so each test gets its own name and failure count.
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 12), salt = Utils.GetCheckCode(8);
            var model = new Manager { user_name = name, real_name = "测试" + name, salt = salt, password = DESEncrypt.Encrypt(password, salt), is_lock = isLock };
            new ManagerService().Add(model);
            return model;
        }

        /// <summary>
        /// The script a page emits when no one is signed in.
        /// </summary>
        private static string LoginScript => "parent.location.href='/admin/login.aspx'";

        [Fact]
        public void SendCodeGivesAFiveCharacterCodeInTheOutbox()
        {
            // An empty name is refused before any code is sent.
            var b = new Browser().SendCode("");
            Assert.Equal("请输入用户名", b.Tip);
            var m = NewManager("pw1");
            Assert.Equal("已发送验证码", b.SendCode(m.user_name).Tip);
            Assert.Matches("^[0-9A-Za-z]{5}$", Browser.LastCode(m.real_name));
        }

        [Fact]
        public void SeededAdminLogsInWritesALogAndLandsOnTheFrame()
        {
            // Login logs before the sign-in; exactly one more is expected after it.
            int logs = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from ManagerLog where user_name='admin' and action_type='Login'");
            var b = new Browser().SignIn("admin", "admin888", "管理员");
            Assert.Equal(HttpStatusCode.Found, b.Status);
            Assert.EndsWith("/admin/index.aspx", b.Location);
            Assert.Equal(logs + 1, DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from ManagerLog where user_name='admin' and action_type='Login'"));
            Assert.Contains("（admin）", b.Get("index.aspx").Html);
            Assert.Contains("center.aspx", b.Html);
        }

        [Fact]
        public void FrameAndWelcomeAskForLoginUntilSignedIn()
        {
            var b = new Browser();
            Assert.Contains(LoginScript, b.Get("index.aspx").Html);
            Assert.Contains(LoginScript, b.Get("center.aspx").Html);
            var m = NewManager("pw2");
            b.SignIn(m.user_name, "pw2", m.real_name);
            Assert.Contains("当前管理员：" + m.real_name, b.Get("center.aspx").Html);
        }

        [Fact]
        public void LogOutGoesBackToLoginAndTheFrameAsksAgain()
        {
            var m = NewManager("pw3");
            var b = new Browser().SignIn(m.user_name, "pw3", m.real_name);
            // Fires the lbtnExit link's postback through __EVENTTARGET.
            b.Get("index.aspx").Post("index.aspx", "__EVENTTARGET", "lbtnExit", "__EVENTARGUMENT", "");
            Assert.EndsWith("/admin/login.aspx", b.Location);
            Assert.Contains(LoginScript, b.Get("index.aspx").Html);
            // handlers sign in from the cookie: the one of before the log out is refused, a new sign-in is taken
            const string handler = "ajax/BigMoveLog.ashx?action=list&page=1&limit=1";
            Assert.Contains(LoginScript, b.Get(handler).Html);
            b.SignIn(m.user_name, "pw3", m.real_name);
            Assert.StartsWith("{", b.Get(handler).Html);
        }

        [Fact]
        public void EmptyFieldsAndAWrongCodeEachGiveTheirMessage()
        {
            var m = NewManager("pw4");
            var b = new Browser().SendCode(m.user_name);
            // The checks run in this order: missing code, then missing name or password, then a
            // wrong code, then wrong credentials.
            Assert.Equal("请输入验证码", b.Login(m.user_name, "pw4", "").Tip);
            Assert.Equal("请输入用户名或密码", b.Login(m.user_name, "", "X").Tip);
            Assert.Equal("请输入用户名或密码", b.Login("", "pw4", "X").Tip);
            Assert.Equal("验证码错误！", b.Login(m.user_name, "pw4", "WRONG").Tip);
            // A real code, so only the password is wrong.
            Assert.Equal("用户名或密码有误，请重试！", b.Login(m.user_name, "bad", Browser.LastCode(m.real_name)).Tip);
        }

        [Fact]
        public void MoreThanFiveFailuresLockTheNameOut()
        {
            var m = NewManager("pw5");
            var b = new Browser();
            // Each attempt gets a fresh, correct code, so only the password fails, six times.
            for (int i = 0; i < 6; i++)
                Assert.Equal("用户名或密码有误，请重试！", b.SignIn(m.user_name, "bad", m.real_name).Tip);
            // The correct password is now refused with the lockout message.
            Assert.Equal("错误超过5次，请10分钟后再试！", b.SignIn(m.user_name, "pw5", m.real_name).Tip);
        }

        [Fact]
        public void ALockedAccountDoesNotLogIn()
        {
            var m = NewManager("pw6", isLock: 1);
            // GetModel gives no manager for a locked account even with the right password.
            Assert.Null(new ManagerService().GetModel(m.user_name, "pw6", true));
            Assert.Equal("用户名或密码有误，请重试！", new Browser().SignIn(m.user_name, "pw6", m.real_name).Tip);
        }
    }
}

/*
 * Code-behind of the admin main frame page. Page_Load shows the waterstream element when the
 * request URL contains "test". On the first, non-postback load it reads the current admin and
 * classifies the User-Agent header with GetBrowserName, then redirects to ie6update.html when no
 * pattern matches or the result names QQBrowser. lbtnExit_Click logs out: it passes null to
 * ManagerUtils.SetCurrentUser, abandons the session through ClearClientPageCache, clears the
 * response cookies and redirects to login.aspx.
 */
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Content.Service;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Garletix.Common;
using System.Web.UI.HtmlControls;
using FastReflectionLib;

namespace Garletix.Web.admin
{
    public partial class index : ManagePage
    {
        protected Garletix.Content.Model.Manager admin_info;
        protected void Page_Load(object sender, EventArgs e)
        {
            string path= Request.Url.ToString();
            // Contains is case-sensitive and searches the whole URL, including host and query
            // string.
            if (path.Contains("test"))
            {
                waterstream.Visible = true;
            }

            if (!Page.IsPostBack)
            {
                admin_info = GetAdminInfo();
                
                string UserAgent = Request.Headers["User-Agent"];
                string BrowserName = GetBrowserName(UserAgent);
                if (admin_info.user_name!="admin")
                {

                }
                // An empty name means none of the patterns in GetBrowserName matched.
                // Response.Redirect ends the response, so at most one redirect runs.
                if (BrowserName==""  )
                    {
                    Response.Redirect("ie6update.html");
                    }
                // GetBrowserName reports QQBrowser only from its last pattern, because the Chrome
                // check skips agents that contain QQBrowser.
                if (BrowserName.Contains("QQBrowser"))
                {
                    Response.Redirect("ie6update.html");
                }
            }
        }

        protected void lbtnExit_Click(object sender, EventArgs e)
        {
            ManagerUtils.SetCurrentUser ( null);
            ClearClientPageCache();
            //清空cookies     
            Response.Cookies.Clear();
            Response.Redirect("login.aspx");
        }

        /// <summary>
        /// 清除浏览器缓存
        /// </summary>
        public void ClearClientPageCache()
        {
            // This only abandons the session, which is released once the current request
            // completes; no cache headers are set here.
            Session.Abandon();
        }

        /// <summary>
        /// 获取浏览器名字和版本
        /// </summary>
        /// <param name="userAgent">浏览器名称</param>
        /// <returns></returns>
        public string GetBrowserName(string userAgent)
        {
            // Patterns are tried in a fixed order, and the first match returns "Name version". An
            // agent with no match returns the empty feedbackInfo. Example: an agent containing
            // "MSIE 8.0" matches the first pattern and returns "IE 8.0".
            string browserName = string.Empty;

            string browserVersion = string.Empty;

            string feedbackInfo = string.Empty;

            // 匹配IE   
            string text = "msie (?<ver>[\\d.]+)";

            // A new Regex is built for each pattern on every call; IgnoreCase lets "MSIE" in the
            // agent match the lower-case pattern.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(text, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            System.Text.RegularExpressions.Match m = regex.Match(userAgent);

            if (m.Success)
            {
                browserName = "IE";

                browserVersion = m.Groups["ver"].Value;

                feedbackInfo = string.Format("{0} {1}", browserName, browserVersion);

                return feedbackInfo;
            }

            // 匹配Firefox  

            text = "firefox\\/([\\d.]+)";

            regex = new System.Text.RegularExpressions.Regex(text, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            m = regex.Match(userAgent);

            if (m.Success)
            {
                browserName = "IE";

                browserVersion = m.Groups["ver"].Value;

                feedbackInfo = string.Format("{0} {1}", browserName, browserVersion);

                return feedbackInfo;
            }

            // 匹配Chrome  

            text = "chrome\\/([\\d.]+)";

            regex = new System.Text.RegularExpressions.Regex(text, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            m = regex.Match(userAgent);

            // The QQBrowser exclusion lets agents that also carry a Chrome token fall through to
            // the later patterns.
            if (m.Success && userAgent.IndexOf("QQBrowser", StringComparison.OrdinalIgnoreCase) < 0)
            {
                browserName = "chrome";

                browserVersion = m.Groups["ver"].Value;

                feedbackInfo = string.Format("{0} {1}", browserName, browserVersion);

                return feedbackInfo;
            }

            // 匹配Opera  

            text = "opera.([\\d.]+)";

            regex = new System.Text.RegularExpressions.Regex(text, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            m = regex.Match(userAgent);

            if (m.Success)
            {
                browserName = "opera";

                browserVersion = m.Groups["ver"].Value;

                feedbackInfo = string.Format("{0} {1}", browserName, browserVersion);

                return feedbackInfo;
            }

            // 匹配Safari  

            text = "version\\/([\\d.]+).*safari";

            // Matches a "Version/" token followed later in the agent by "Safari", e.g.
            // "Version/13.1 Mobile Safari".
            regex = new System.Text.RegularExpressions.Regex(text, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            m = regex.Match(userAgent);

            if (m.Success)
            {
                browserName = "Safari";

                browserVersion = m.Groups["ver"].Value;

                feedbackInfo = string.Format("{0} {1}", browserName, browserVersion);

                return feedbackInfo;
            }

            text = "QQBrowser.([\\d.]+)";

            regex = new System.Text.RegularExpressions.Regex(text, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            m = regex.Match(userAgent);

            if (m.Success)
            {
                browserName = "QQBrowser";

                browserVersion = m.Groups["ver"].Value;

                feedbackInfo = string.Format("{0} {1}", browserName, browserVersion);

                return feedbackInfo;
            }

            // Reached only when no pattern matched, so feedbackInfo still holds string.Empty.
            return feedbackInfo;

        }
    }
}

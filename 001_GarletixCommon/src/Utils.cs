/*
 * Helpers for random codes and order numbers, masking of account numbers and addresses, ASP.NET
 * cookie access and an HTML pager. All the random helpers draw from one shared Random under a
 * lock. The cookie methods use HttpContext.Current and so need a live request. The pager builds
 * its links from a URL template in which __id__ stands for the page number.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Garletix.Common
{
    /// <summary>
    /// 常用工具类
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// One shared instance, locked in RandomString because Random is not thread-safe.
        /// </summary>
        private static readonly Random random = new Random();
        private const string CheckCodeChars = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ";

        private static string RandomString(string chars, int length)
        {
            var sb = new StringBuilder(length);
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    // Next(n) returns a value from 0 to n-1, so each character is picked evenly
                    // from chars.
                    sb.Append(chars[random.Next(chars.Length)]);
                }
            }
            return sb.ToString();
        }

        #region 随机码、单号
        /// <summary>
        /// 生成指定长度的验证码（数字和大写字母）
        /// </summary>
        public static string GetCheckCode(int length)
        {
            return RandomString(CheckCodeChars, length);
        }

        /// <summary>
        /// 生成指定长度的数字串
        /// </summary>
        public static string Number2(int length)
        {
            return RandomString("0123456789", length);
        }

        /// <summary>
        /// 生成6位数字短信验证码
        /// </summary>
        public static string GetSmsCode()
        {
            return Number2(6);
        }

        /// <summary>
        /// 生成订单号：年月日时分秒毫秒 + 3位随机数字
        /// </summary>
        public static string GetOrderNumber()
        {
            // 17 timestamp digits plus 3 random digits make a 20-character number.
            return DateTime.Now.ToString("yyyyMMddHHmmssfff") + Number2(3);
        }

        /// <summary>
        /// 生成订单号前缀：年月日时分秒毫秒
        /// </summary>
        public static string GetOrderGuid()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>
        /// 生成32位无分隔符的Guid字符串
        /// </summary>
        public static string GetGuid()
        {
            // Format N gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }
        #endregion

        #region 字符串处理
        /// <summary>
        /// 隐藏账号中间部分，保留前3位和后4位，如 6222********1234
        /// </summary>
        public static string ReplaceToNewChar(string str)
        {
            // Strings of 7 or fewer characters cannot keep the first 3 and the last 4, so they are
            // returned unchanged.
            if (string.IsNullOrEmpty(str) || str.Length <= 7)
            {
                return str;
            }
            // A 16-character number keeps its first 3 characters, gets 9 stars and keeps its last
            // 4; an 8-character number gets a single star.
            return str.Substring(0, 3) + new string('*', str.Length - 7) + str.Substring(str.Length - 4);
        }

        /// <summary>
        /// 隐藏地址中的门牌号等数字
        /// </summary>
        public static string FilterAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }
            // Each run of half-width or full-width digits becomes "**" whatever its length, so
            // "12号楼3单元" becomes "**号楼**单元".
            return Regex.Replace(address, @"[0-9０-９]+", "**");
        }
        #endregion

        #region Cookie
        /// <summary>
        /// 写cookie值
        /// </summary>
        /// <param name="strName">名称</param>
        /// <param name="key">键</param>
        /// <param name="strValue">值</param>
        /// <param name="expires">过期时间(分钟)</param>
        public static void WriteCookie(string strName, string key, string strValue, int expires)
        {
            // Reusing the request's cookie carries its other keys into the response.
            HttpCookie cookie = HttpContext.Current.Request.Cookies[strName] ?? new HttpCookie(strName);
            // The value is URL-encoded so separators in it do not break the multi-value cookie;
            // GetCookie decodes it.
            cookie[key] = HttpUtility.UrlEncode(strValue);
            cookie.Expires = DateTime.Now.AddMinutes(expires);
            HttpContext.Current.Response.AppendCookie(cookie);
        }

        /// <summary>
        /// 读cookie值，没有时返回空字符串
        /// </summary>
        public static string GetCookie(string strName, string key)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[strName];
            // Returns an empty string when either the cookie or the key is missing.
            if (cookie != null && cookie[key] != null)
            {
                return HttpUtility.UrlDecode(cookie[key]);
            }
            return string.Empty;
        }
        #endregion

        #region 分页
        /// <summary>
        /// 组合URL参数，如 CombUrlTxt("list.aspx", "page={0}&amp;type={1}", "__id__", "2")
        /// </summary>
        public static string CombUrlTxt(string _url, string _keys, params string[] _values)
        {
            // "page={0}&type={1}" with "__id__" and "2" gives page=__id__&type=2, which is joined
            // to list.aspx as list.aspx?page=__id__&type=2.
            string query = string.Format(_keys, _values);
            if (string.IsNullOrEmpty(query))
            {
                return _url;
            }
            // Uses & when the URL already has a query string.
            return _url + (_url.Contains("?") ? "&" : "?") + query;
        }

        /// <summary>
        /// 返回分页页码HTML，链接中的 __id__ 替换为页码
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="totalCount">总记录数</param>
        /// <param name="linkUrl">链接地址，__id__代表页码</param>
        /// <param name="centSize">中间显示的页码数</param>
        public static string OutPageList(int pageSize, int pageIndex, int totalCount, string linkUrl, int centSize)
        {
            // No pager is shown when all records fit on one page or pageSize is not positive.
            if (pageSize <= 0 || totalCount <= pageSize)
            {
                return string.Empty;
            }
            // Ceiling division: 95 records at 10 per page give 10 pages.
            int pageCount = (totalCount + pageSize - 1) / pageSize;
            // Out-of-range pages are clamped: 0 becomes 1, and 12 of 10 becomes 10.
            pageIndex = Math.Max(1, Math.Min(pageIndex, pageCount));
            centSize = Math.Max(1, centSize);
            Func<int, string, string> link = (i, text) => "<a href=\"" + linkUrl.Replace("__id__", i.ToString()) + "\">" + text + "</a>";

            // Centres a window of centSize pages on the current page. With 10 pages, page 9 and
            // centSize 5, first is 7 and last is 10. first then moves back to 6, so pages 6 to 10
            // are shown.
            int first = Math.Max(1, pageIndex - centSize / 2);
            int last = Math.Min(pageCount, first + centSize - 1);
            first = Math.Max(1, last - centSize + 1);

            var sb = new StringBuilder();
            sb.Append(pageIndex > 1 ? link(pageIndex - 1, "«上一页") : "<span class=\"disabled\">«上一页</span>");
            if (first > 1)
            {
                sb.Append(link(1, "1"));
                // The ellipsis appears only when pages are skipped between page 1 and the window.
                if (first > 2) sb.Append("<span>...</span>");
            }
            for (int i = first; i <= last; i++)
            {
                // The current page is a plain span rather than a link.
                sb.Append(i == pageIndex ? "<span class=\"current\">" + i + "</span>" : link(i, i.ToString()));
            }
            if (last < pageCount)
            {
                if (last < pageCount - 1) sb.Append("<span>...</span>");
                sb.Append(link(pageCount, pageCount.ToString()));
            }
            // At the first and last page, previous and next become disabled spans.
            sb.Append(pageIndex < pageCount ? link(pageIndex + 1, "下一页»") : "<span class=\"disabled\">下一页»</span>");
            return sb.ToString();
        }
        #endregion
    }
}

/*
 * Reads values from the current ASP.NET request through HttpContext.Current: query and form
 * strings, numbers parsed from them with defaults, and client details such as IP, user agent,
 * referer and headers. Missing strings come back empty rather than null, and GetString prefers the
 * query value over the form value. Every member except GetIP needs a current request, because
 * Request reads HttpContext.Current without checking it.
 */
using System;
using System.Text;
using System.Web;

namespace Garletix.Common
{
    /// <summary>
    /// 读取当前请求的参数
    /// </summary>
    public static class DTRequest
    {
        private static HttpRequest Request
        {
            // HttpContext.Current is read on every access, so outside a request this throws a
            // NullReferenceException.
            get { return HttpContext.Current.Request; }
        }

        #region 字符串
        /// <summary>
        /// 获得指定Url参数的值，没有时返回空字符串
        /// </summary>
        public static string GetQueryString(string strName)
        {
            return Request.QueryString[strName] ?? string.Empty;
        }

        /// <summary>
        /// 获得指定表单参数的值，没有时返回空字符串
        /// </summary>
        public static string GetFormString(string strName)
        {
            return Request.Form[strName] ?? string.Empty;
        }

        /// <summary>
        /// 获得Url或表单参数的值，先判断Url参数是否为空，为空时返回表单参数
        /// </summary>
        public static string GetString(string strName)
        {
            string value = GetQueryString(strName);
            // A query value that is present but empty also falls through to the form; e.g. ?id=
            // with form field id=5 returns 5.
            return value.Length > 0 ? value : GetFormString(strName);
        }
        #endregion

        #region 数值
        /// <summary>
        /// 获得指定Url参数的int类型值
        /// </summary>
        public static int GetQueryInt(string strName, int defValue = 0)
        {
            // Parsing and the fallback to defValue are left to StringExt.ToInt.
            return StringExt.ToInt(GetQueryString(strName), defValue);
        }

        /// <summary>
        /// 获得指定表单参数的int类型值，不能转换时为0
        /// </summary>
        public static int GetFormInt(string strName)
        {
            // Same as GetFormIntValue with a default of 0.
            return GetFormIntValue(strName, 0);
        }

        /// <summary>
        /// 获得指定表单参数的int类型值
        /// </summary>
        public static int GetFormIntValue(string strName, int defValue = 0)
        {
            return StringExt.ToInt(GetFormString(strName), defValue);
        }

        /// <summary>
        /// 获得Url或表单参数的int类型值
        /// </summary>
        public static int GetInt(string strName, int defValue)
        {
            return StringExt.ToInt(GetString(strName), defValue);
        }

        /// <summary>
        /// 获得指定表单参数的decimal类型值
        /// </summary>
        public static decimal GetFormDecimal(string strName, decimal defValue)
        {
            decimal value;
            // decimal.TryParse uses the current culture, so the decimal separator it accepts
            // depends on the server's culture. Empty or unparsable input gives defValue.
            return decimal.TryParse(GetFormString(strName), out value) ? value : defValue;
        }
        #endregion

        #region 客户端信息
        /// <summary>
        /// 获得客户端IP，经代理时取X-Forwarded-For
        /// </summary>
        public static string GetIP()
        {
            // Outside a request the loopback address is returned instead of throwing.
            if (HttpContext.Current == null)
            {
                return "127.0.0.1";
            }
            string ip = Request.Headers["X-Forwarded-For"];
            if (string.IsNullOrEmpty(ip))
            {
                ip = Request.UserHostAddress;
            }
            return string.IsNullOrEmpty(ip) ? "127.0.0.1" : ip;
        }

        /// <summary>
        /// 获得客户端UserAgent，没有时返回空字符串
        /// </summary>
        public static string GetUserAgent()
        {
            return Request.UserAgent ?? string.Empty;
        }

        /// <summary>
        /// 获得上一个页面的地址，没有时返回空字符串
        /// </summary>
        public static string GetReferer()
        {
            // UrlReferrer is null when the request has no Referer header.
            return Request.UrlReferrer == null ? string.Empty : Request.UrlReferrer.ToString();
        }

        /// <summary>
        /// 获得全部请求头，每行一个“名称:值”
        /// </summary>
        public static string GetHeaders()
        {
            var sb = new StringBuilder();
            foreach (string key in Request.Headers.AllKeys)
            {
                // Every line ends with CRLF, including the last. A header that repeats appears
                // once, with its values comma-joined as NameValueCollection returns them.
                sb.Append(key).Append(':').Append(Request.Headers[key]).Append("\r\n");
            }
            return sb.ToString();
        }
        #endregion
    }
}

/*
 * Lenient conversions that return a fallback instead of throwing, plus JSON serialization with a
 * fixed date format.
 */
using System;
using Newtonsoft.Json;

namespace Garletix.Common
{
    /// <summary>
    /// 字符串和对象的转换扩展
    /// </summary>
    public static class StringExt
    {
        /// <summary>
        /// 转换为int，不能转换时返回默认值
        /// </summary>
        public static int ToInt(this string str, int defValue = 0)
        {
            int value;
            // Null, "", "1.5" and values beyond the int range all give defValue.
            return int.TryParse(str, out value) ? value : defValue;
        }

        /// <summary>
        /// 转换为Guid，不能转换时返回Guid.Empty
        /// </summary>
        public static Guid ToGuid(this string str)
        {
            Guid value;
            // Null or unparseable input gives Guid.Empty, which callers cannot tell apart from a
            // real empty Guid.
            return Guid.TryParse(str, out value) ? value : Guid.Empty;
        }

        /// <summary>
        /// 对象序列化为JSON字符串，时间格式为 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string ToJson(this object obj)
        {
            // Dates are written without time zone or milliseconds.
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd HH:mm:ss" });
        }
    }
}

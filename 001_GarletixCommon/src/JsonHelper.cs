/*
 * Thin wrappers over Json.NET with default settings, so dates keep Json.NET's ISO format, unlike
 * StringExt.ToJson.
 */
using Newtonsoft.Json;

namespace Garletix.Common
{
    /// <summary>
    /// JSON序列化帮助类
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 对象转JSON字符串
        /// </summary>
        public static string ObjectToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// JSON字符串转对象
        /// </summary>
        public static T JSONToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}

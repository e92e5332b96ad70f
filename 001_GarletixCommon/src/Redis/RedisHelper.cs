/*
 * Reads and writes Redis strings, hashes and lists through one lazily opened connection shared by
 * all calls. Values pass through ToValue on the way in and FromValue on the way out. A value
 * written with Set or Hash_Set must therefore be read back as the same type for it to deserialize.
 */
using System;
using System.Configuration;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace Garletix.Common.Redis
{
    /// <summary>
    /// Redis 读写（StackExchange.Redis）；地址取 appSettings 的 RedisHost、RedisPort。
    /// 字符串原样保存，其它对象保存为 JSON。
    /// </summary>
    public static class RedisHelper
    {
        /// <summary>
        /// Opened on first access and kept for the life of the process; Lazy's default mode lets
        /// only one thread connect.
        /// </summary>
        private static readonly Lazy<ConnectionMultiplexer> Connection = new Lazy<ConnectionMultiplexer>(() =>
            ConnectionMultiplexer.Connect((ConfigurationManager.AppSettings["RedisHost"] ?? "127.0.0.1") + ":" + (ConfigurationManager.AppSettings["RedisPort"] ?? "6379")));

        private static IDatabase Db
        {
            // Fetched on every use; this returns the default database of the shared connection.
            get { return Connection.Value.GetDatabase(); }
        }

        private static RedisValue ToValue<T>(T value)
        {
            // A string "abc" is stored as abc, not as the JSON "\"abc\"", so the raw Get reads it
            // back unchanged.
            return value is string ? (string)(object)value : JsonConvert.SerializeObject(value);
        }

        private static T FromValue<T>(RedisValue value)
        {
            // A missing key or field gives default(T): null for reference types and 0 for int.
            if (value.IsNull) return default(T);
            // Reading a JSON-stored object as string returns its JSON text instead of
            // deserializing it.
            return typeof(T) == typeof(string) ? (T)(object)(string)value : JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// 取值，不存在时为默认值
        /// </summary>
        public static T Get<T>(string key)
        {
            return FromValue<T>(Db.StringGet(key));
        }

        /// <summary>
        /// 取原始字符串，不存在时为 null
        /// </summary>
        public static string Get(string key)
        {
            // The implicit RedisValue conversion yields null when the key is absent.
            return Db.StringGet(key);
        }

        public static bool Set<T>(string key, T value)
        {
            return Db.StringSet(key, ToValue(value));
        }

        public static bool Set<T>(string key, T value, TimeSpan expiry)
        {
            return Db.StringSet(key, ToValue(value), expiry);
        }

        public static bool Set<T>(string key, T value, DateTime expireAt)
        {
            // The absolute time is turned into an expiry relative to the local clock at the moment
            // of the call.
            return Db.StringSet(key, ToValue(value), expireAt - DateTime.Now);
        }

        public static bool Remove(string key)
        {
            return Db.KeyDelete(key);
        }

        public static bool SetExpire(string key, DateTime expireAt)
        {
            // Sets an absolute expiry on an existing key and returns false when the key does not
            // exist.
            return Db.KeyExpire(key, expireAt);
        }

        public static T Hash_Get<T>(string key, string field)
        {
            return FromValue<T>(Db.HashGet(key, field));
        }

        public static bool Hash_Set<T>(string key, string field, T value)
        {
            return Db.HashSet(key, field, ToValue(value));
        }

        public static bool Hash_Exist<T>(string key, string field)
        {
            return Db.HashExists(key, field);
        }

        public static long List_Count(string key)
        {
            return Db.ListLength(key);
        }

        /// <summary>
        /// 加入队列尾部
        /// </summary>
        public static long Enqueue(string key, string value)
        {
            // RPUSH adds the value at the tail and returns the list length after the push.
            return Db.ListRightPush(key, value);
        }
    }
}

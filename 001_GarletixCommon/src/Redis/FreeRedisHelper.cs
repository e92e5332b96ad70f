/*
 * Stores and queries member positions in a Redis geo set. All calls go through one lazily created
 * FreeRedis client held by the shared static _Instance.
 */
using System;
using System.Configuration;
using FreeRedis;

namespace Garletix.Common.Redis
{
    /// <summary>
    /// 地理位置（FreeRedis）；地址取 appSettings 的 RedisHost、RedisPort
    /// </summary>
    public class FreeRedisHelper
    {
        public static readonly FreeRedisHelper _Instance = new FreeRedisHelper();

        private readonly Lazy<RedisClient> _client = new Lazy<RedisClient>(() =>
            new RedisClient((ConfigurationManager.AppSettings["RedisHost"] ?? "127.0.0.1") + ":" + (ConfigurationManager.AppSettings["RedisPort"] ?? "6379")));

        /// <summary>
        /// 记录成员的经纬度
        /// </summary>
        public long GeoAdd(string key, decimal lng, decimal lat, string member)
        {
            // GEOADD counts only newly added members, so updating the position of an existing
            // member returns 0.
            return _client.Value.GeoAdd(key, new GeoMember(lng, lat, member));
        }

        /// <summary>
        /// 距离该点 radius 米以内、由近到远的至多 limit 个成员（含距离）
        /// </summary>
        public GeoRadiusResult[] GeoDist(string key, decimal lng, decimal lat, decimal radius, int limit)
        {
            // The three flags ask for distance but not for coordinates or geohash; results are in
            // metres, nearest first, cut to limit.
            return _client.Value.GeoRadius(key, lng, lat, radius, GeoUnit.m, false, true, false, limit, Collation.asc);
        }
    }
}

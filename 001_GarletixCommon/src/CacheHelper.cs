/*
 * Wraps the ASP.NET application cache, reached through HttpContext.Current. Every call except a
 * Get with an empty key needs a current HTTP request, because outside one Current is null.
 */
using System;

namespace Garletix.Common
{
	public class CacheHelper
	{
		#region 插入缓存

		/// <summary>
		/// 插入缓存
		/// </summary>
		public static void Insert(string key, Object obj)
		{
			var cache = System.Web.HttpContext.Current.Cache;
			// Replaces any existing entry with the same key, and no expiration is set.
			cache.Insert(key, obj);
		}

		/// <summary>
		/// 移除指定数据缓存
		/// </summary>
		public static void Remove(string key)
		{
			var cache = System.Web.HttpContext.Current.Cache;
			cache.Remove(key);
		}

		/// <summary>
		/// 插入缓存，并设置依赖关系
		/// </summary>
		public static void Insert(string key, Object obj, string fileName)
		{
			var cache = System.Web.HttpContext.Current.Cache;
			// The entry is dropped when the named file changes.
			System.Web.Caching.CacheDependency dep = new System.Web.Caching.CacheDependency(fileName);
			cache.Insert(key, obj, dep);
		}

		/// <summary>
		/// 插入缓存，并设置滑动过期时间（分钟）
		/// </summary>
		public static void Insert(string key, Object obj, int expires)
		{
			var cache = System.Web.HttpContext.Current.Cache;
			// Sliding expiry: with expires = 10, the entry is removed after 10 minutes with no
			// reads, and each read restarts the count.
			cache.Insert(key, obj, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, expires, 0));//expires分钟内没访问则过期
		}
		#endregion

		#region 获取

		/// <summary>
		/// 获取数据缓存
		/// </summary>
		public static Object Get(string key)
		{
			// A null or empty key returns null before the cache is touched.
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}
			var cache = System.Web.HttpContext.Current.Cache;
			return cache.Get(key);
		}

		/// <summary>
		/// 获取数据缓存
		/// </summary>
		public static T Get<T>(string key)
		{
			Object obj = Get(key);
			// A missing entry gives default(T), for example 0 for int. A stored value of another
			// type throws InvalidCastException.
			return obj == null ? default(T) : ((T)obj);
		}
		#endregion

		#region 缓存是否存在

		public static bool IsExist(string cacheKey)
		{
			// Goes through Get, so a null or empty key counts as absent.
			var objCache = Get(cacheKey);
			if (objCache == null)
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}

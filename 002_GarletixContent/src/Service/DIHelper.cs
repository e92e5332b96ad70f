/*
 * Returns one shared instance of T per HTTP request, cached in HttpContext.Items under the type's
 * full name, so repeated calls within a request see the same object and its state.
 */
using System;
using System.Linq;
using System.Web;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 对HttpContext.Items添加进行优化
    /// 原来创建后放置的方式进行优化,
    /// </summary>
    public class DIHelper
    {
        /// <summary>
        /// 
        /// 实例化对应的类型
        /// <para>
        /// HttpContext.Items为了避免并发量,所以代码中的都要尽量减少
        /// </para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T Get<T>() where T : class, new()
        {
            var res = default(T);
            var current = HttpContext.Current;
            // Outside a request there is nowhere to cache, so each call gets a new instance.
            if (current == null)
            {
                return new T();
            }

            var OneKey = typeof(T).FullName;
            try
            {
                var currentItems = HttpContext.Current.Items;
                if (currentItems.Contains(OneKey))
                {
                    res = (T)currentItems[OneKey];
                }
                else
                {
                    res = new T();
                    currentItems.Add(OneKey, res);
                }
            }
            catch (Exception ex)
            {
                // If the lookup, the cast or the Add fails, a fresh instance is returned and is
                // not cached.
                res = new T();
            }

            return res;
        }
    }
}

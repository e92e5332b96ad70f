/*
 * Hands out one Database per web request, kept in HttpContext.Items under a private object key
 * that no other code can match, or one per thread when HttpContext.Current is null. The nested
 * module disposes the request's instance at EndRequest, so it lives from the first CurrentDb read
 * to the end of that request.
 */
using System;
using System.Web;

namespace Garletix.Repository
{
    /// <summary>
    /// 当前数据库：每个请求（无请求时每个线程）一个实例，同一请求内的服务共用其事务
    /// </summary>
    public static class DbHelper
    {
        private const string ConnectionName = "sqlserver";
        private static readonly object ItemKey = new object();

        [ThreadStatic]
        private static Database _threadDb;

        public static Database CurrentDb
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null) return _threadDb ?? (_threadDb = new Database(ConnectionName));
                var db = context.Items[ItemKey] as Database;
                if (db == null) context.Items[ItemKey] = db = new Database(ConnectionName);
                return db;
            }
        }

        /// <summary>
        /// 请求结束时关闭该请求的连接，未完成的事务回滚（Web.config 中注册）
        /// </summary>
        public class RequestModule : IHttpModule
        {
            public void Init(HttpApplication application)
            {
                application.EndRequest += (sender, e) =>
                {
                    // Only a request that read CurrentDb has stored an instance here; any other
                    // request gives null and is skipped.
                    var db = ((HttpApplication)sender).Context.Items[ItemKey] as Database;
                    if (db != null) db.Dispose();
                };
            }

            public void Dispose()
            {
            }
        }
    }
}

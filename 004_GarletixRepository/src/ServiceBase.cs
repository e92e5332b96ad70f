/*
 * Gives a service for entity T thin wrappers over the current Database. Each member fetches
 * DbHelper.CurrentDb anew and passes its SQL and arguments straight through, so every service used
 * in one request or thread shares one connection and its transaction. The TE overloads map rows to
 * a type other than T, and QueryByCache puts a process-wide cache in front of Fetch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Garletix.Repository
{
    /// <summary>
    /// 服务基类：对实体 T 所在表的常用操作，经由 DbHelper.CurrentDb
    /// </summary>
    public class ServiceBase<T>
    {
        public Database Database
        {
            // Not stored in a field, so a service instance kept past one request still reaches the
            // Database of whichever request or thread is calling.
            get { return DbHelper.CurrentDb; }
        }

        public T FirstOrDefault(string sql, params object[] args)
        {
            return Database.FirstOrDefault<T>(sql, args);
        }

        public IEnumerable<T> Query(string sql, params object[] args)
        {
            return Database.Query<T>(sql, args);
        }

        public IEnumerable<TE> Query<TE>(string sql, params object[] args)
        {
            return Database.Query<TE>(sql, args);
        }

        public List<T> Fetch(string sql, params object[] args)
        {
            return Database.Fetch<T>(sql, args);
        }

        /// <summary>
        /// 全部行
        /// </summary>
        public IEnumerable<T> GetList()
        {
            return Database.Query<T>("");
        }

        /// <summary>
        /// 查询结果按 cacheKey 缓存，直到缓存被移除
        /// </summary>
        public IEnumerable<T> QueryByCache(string cacheKey, string sql, params object[] args)
        {
            // HttpRuntime.Cache is shared by all requests of the application; a key that holds
            // something other than a List<T> reads as null here and is overwritten with the query
            // result.
            var list = HttpRuntime.Cache[cacheKey] as List<T>;
            // Insert without expiration or dependency can still be evicted when memory runs low,
            // which simply causes a new query on the next call; every caller gets the same List
            // instance, so changing it changes the cached rows.
            if (list == null) HttpRuntime.Cache.Insert(cacheKey, list = Database.Fetch<T>(sql, args));
            return list;
        }

        public Page<T> Page(long page, long itemsPerPage, string sql, params object[] args)
        {
            return Database.Page<T>(page, itemsPerPage, sql, args);
        }

        public Page<TE> Page<TE>(long page, long itemsPerPage, string sql, params object[] args)
        {
            return Database.Page<TE>(page, itemsPerPage, sql, args);
        }

        public object Insert(object poco)
        {
            return Database.Insert(poco);
        }

        public int Update(object poco)
        {
            return Database.Update(poco);
        }

        public void Save(object poco)
        {
            Database.Save(poco);
        }

        /// <summary>
        /// " where ..." 尾部，前面加 DELETE FROM [表]
        /// </summary>
        public int Delete(string sql, params object[] args)
        {
            return Database.Delete<T>(sql, args);
        }

        public int Delete(object poco)
        {
            return Database.Delete(poco);
        }

        /// <summary>
        /// The entity type comes from TE rather than T, so one service can delete a row of another
        /// table by primary key.
        /// </summary>
        public int Delete<TE>(object primaryKey)
        {
            return Database.Delete<TE>(primaryKey);
        }

        public int Execute(string sql, params object[] args)
        {
            return Database.Execute(sql, args);
        }

        public TR ExecuteScalar<TR>(string sql, params object[] args)
        {
            return Database.ExecuteScalar<TR>(sql, args);
        }

        /// <summary>
        /// 执行并取第一行为 T（实体）或第一列（简单类型）；没有结果时为默认值
        /// </summary>
        public T ExecuteScalar(string sql, params object[] args)
        {
            return Database.Read<T>(sql, args).FirstOrDefault();
        }
    }
}

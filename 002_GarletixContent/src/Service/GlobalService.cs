/*
 * Caches worker-type dictionary entries in memory, keyed by code, so lookups avoid the database.
 * Start must run before GetWorkeType, which otherwise finds nothing and returns null.
 */
using Garletix.Content.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service
{
    public static class GlobalService
    {
        private static ConcurrentDictionary<int, WorkerTypeDictionary> _WorkerTypeDictionaryList = new ConcurrentDictionary<int, WorkerTypeDictionary>();

        /// <summary>
        /// 避免连接数据库
        /// </summary>
        public static void Start()
        {
            var ss = DIHelper.Get<WorkerTypeDictionaryService>().GetList().ToList();
            // TryAdd keeps the first entry per code, so neither a duplicate code nor a second
            // Start call replaces an existing entry.
            ss.ForEach(item => { _WorkerTypeDictionaryList.TryAdd(item.code, item); });
        }

        public static WorkerTypeDictionary GetWorkeType(int typeCode)
        {
            WorkerTypeDictionary value;
            if (_WorkerTypeDictionaryList.TryGetValue(typeCode, out value))
            {
                return value;
            }
            return null;
        }


        public static CarTypeDictionary GetCarType(int typeCode)
        {
            // Car types are not cached, so each call queries the database.
            return DIHelper.Get<CarTypeDictionaryService>().FirstOrDefault("select * from CarTypeDictionary where code=@code", new { code = typeCode });
        }
        public static WorkerTypeDictionary GetWorkeType(System.Guid typeGuid)
        {
            // Lookup by GUID scans every cached entry and returns null when none matches.
            return _WorkerTypeDictionaryList.Where(t => t.Value.id == typeGuid).Select(t => t.Value).FirstOrDefault();
        }

        public static string GetWorkerTypeName(int typeCode)
        {
            var model = GetWorkeType(typeCode);
            // An unknown code gives an empty name rather than null.
            return model?.name ?? string.Empty;
        }
    }
}

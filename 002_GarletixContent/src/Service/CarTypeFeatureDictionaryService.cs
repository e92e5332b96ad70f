/*
 * Lists car feature dictionary entries and resolves the features linked to a car type. The
 * per-type lookup reads through the CarTypeFeature link table and caches the result in Redis for
 * five minutes per type id. Nothing here clears that key, so link changes show up only after it
 * expires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public  class CarTypeFeatureDictionaryService: ServiceBase<CarTypeFeatureDictionary>
    {
        /* 车辆特性维相关的接口 */

        /// <summary>
        /// 列举车辆特性维
        /// </summary>
        /// <returns></returns>
        public List<CarTypeFeatureDictionary> GetList()
        {
            // Sorting by remorks keeps entries that share a remorks value together.
            string sql = "SELECT * FROM CarTypeFeatureDictionary ORDER BY remorks";
            return this.Query<CarTypeFeatureDictionary>(sql).ToList();
        }

        public List<CarTypeFeatureDictionary> GetListByRemorks(string remorks)
        {
            string sql = "SELECT * FROM CarTypeFeatureDictionary WHERE remorks=@0";
            return this.Query<CarTypeFeatureDictionary>(sql, remorks).ToList();
        }
        ///查询详情
        public CarTypeFeatureDictionary GetModel(Guid id)
        {
            var sql = " where Id=@0";
            return FirstOrDefault(sql, id);
        }

        public List<CarTypeFeatureDictionary> getFeatureListByCarTypeId(string id)
        {
            var list = RedisHelper.Get<List<CarTypeFeatureDictionary>>("getFeatureListByCarTypeId:" + id);
            if (list==null)
            {
                // The subquery collects the feature ids linked to the given car type. On a cache
                // miss the result is stored even when the list is empty.
                var sql = "select * from CarTypeFeatureDictionary where id in(select carTypeFeatureDictionaryId from CarTypeFeature where carTypeDictionaryId=@0)";
                list = this.Query<CarTypeFeatureDictionary>(sql, id).ToList();
                RedisHelper.Set("getFeatureListByCarTypeId:" + id, list, TimeSpan.FromMinutes(5));

            }
            return list;
        }
    }
}

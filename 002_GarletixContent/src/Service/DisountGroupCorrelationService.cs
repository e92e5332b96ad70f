/*
 * Reads and writes the rows that link discount groups to discounts. Lookups by row id or by group
 * id convert string ids with ToGuid, while removal and listing work on a whole group at once.
 */
using Garletix.Repository;
using System.Collections.Generic;
using System.Linq;
using System;
using static Garletix.Common.DTEnum;
using Garletix.Content.Model;
using Garletix.Common;
namespace Garletix.Content.Service
{
    public class DisountGroupCorrelationService : ServiceBase<Model.DisountGroupCorrelation>
    {
        /// <summary>
        /// 根据ID获取分组折扣关系
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DisountGroupCorrelation GetModelById(string id)
        {
            var model = FirstOrDefault("where id=@0", id.ToGuid());
            return model;
        }
        /// <summary>
        /// 根据id删除分组里的折扣
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeleteById(string id)
        {
            // Despite the method name, id is matched against groupId, so every link belonging to
            // that group is removed. The return value is the affected row count.
            string sql = @"DELETE FROM DisountGroupCorrelation WHERE groupId=@0";
            return Execute(sql, id);
        }

        public List<DisountGroupCorrelation> GetListByGroupId(Guid id)
        {
            string sql = @"SELECT *  FROM DisountGroupCorrelation WHERE groupId=@0";
            // Returns a materialized list, which is empty when the group has no links.
            return Query<DisountGroupCorrelation>(sql, id).ToList();
        }
        public DisountGroupCorrelation GetModelByGroupId(string id)
		{
            // Returns only the first link found for the group, or null when there is none.
            var model = FirstOrDefault("where groupId=@0", id.ToGuid());
            return model;
        }
        public void Add(DisountGroupCorrelation model)
        {
            Insert(model);
        }
    }
}

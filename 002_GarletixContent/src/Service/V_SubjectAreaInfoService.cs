/*
 * Reads V_SubjectAreaInfo. It returns a page holding only the newest row for each area and car
 * type pair, the count of such pairs, random samples by user type, and a plain page and count for
 * one area and car type.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class V_SubjectAreaInfoService : ServiceBase<V_SubjectAreaInfo>
    {
        public List<V_SubjectAreaInfo> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The inner ROW_NUMBER keeps the newest row per areaId and carTypeId, {0} receives the
            // filters, and the outer numbering by createTime skips (@0-1)*@1 rows. Example:
            // pageIndex 3 and pageSize 10 keep numberIndex above 20 and take up to 10 rows.
            string sql = "SELECT TOP (@1) * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY SubjectAreaSetting_createTime) AS numberIndex FROM (SELECT *,ROW_NUMBER() OVER(partition by areaId,carTypeId order by SubjectAreaSetting_createTime DESC)as new_index FROM V_SubjectAreaInfo) A WHERE A.new_index=1{0}) B  WHERE numberIndex> ((@0-1)*@1)";
            var list = new List<object> { pageIndex, pageSize };
            string where = "";
            if (conditions.Count > 0)
            {
                // @0 and @1 hold pageIndex and pageSize, so filter placeholders start at 2; each
                // non-empty key becomes an equality on the column of that name.
                int p = 2;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0}=@{1} ", item.Key, p);
                                p++;
                                list.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            sql = string.Format(sql, where);
            // orderby lands on the outer SELECT TOP, so it also decides which rows past the offset
            // are taken.
            sql += orderby;
            return Query<V_SubjectAreaInfo>(sql, list.ToArray()).ToList();
        }

        public int GetTotalCount()
        {
            // Counts area and car type pairs using the same partition as Page, but with no
            // filters.
            string sql = @"select count(1) from  (select *,ROW_NUMBER() over(partition by areaId,carTypeId order by areaId) as new_index   from V_SubjectAreaInfo) a where a.new_index=1";
            return ExecuteScalar<int>(sql);
        }

        /// <summary>
        /// 根据用户类型随机获取数据
        /// </summary>
        /// <returns></returns>
        public List<V_SubjectAreaInfo> GetListByAearIdAndCarTypeId(string areaId, Guid id,string usertype="2")
        {
            // ORDER BY NEWID() returns up to 10 rows whose SubjectQuestion_remorks2 equals
            // usertype, in random order.
            var sql = @" SELECT top 10 * FROM V_SubjectAreaInfo where SubjectQuestion_remorks2=@0  ORDER BY NEWID()";
            return Query<V_SubjectAreaInfo>(sql, usertype).ToList();
        }

        public List<V_SubjectAreaInfo> GetListByUserType(string usertype)
        {
            var sql = @" SELECT top 20 * FROM V_SubjectAreaInfo where SubjectQuestion_remorks2=@0  ORDER BY NEWID()";
            return Query<V_SubjectAreaInfo>(sql, usertype).ToList();
        }

        /// <summary>
        /// 通过<paramref name="areaId"/>获取列表
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public Page<V_SubjectAreaInfo> GetListByAraeIdAndCarId(int pageIndex,int pageSize,string areaId, Guid carTypeId)
        {
            string sql = "SELECT * FROM V_SubjectAreaInfo WHERE areaId=@0 AND carTypeId=@1 ";
            return DbHelper.CurrentDb.Page<V_SubjectAreaInfo>(pageIndex, pageSize, sql, areaId, carTypeId);
        }

        public int GetTotalCountByAreaIdAndCarId(string areaId, Guid carTypeId)
        {
            // The ROW_NUMBER is not filtered here, so this counts every view row for the area and
            // car type, matching the page above.
            string sql = @"select count(1) from  (select *,ROW_NUMBER() over(order by areaId) as new_index   from V_SubjectAreaInfo) a where areaId=@0 AND carTypeId=@1";
            return ExecuteScalar<int>(sql, areaId, carTypeId);
        }
    }
}

/*
 * Pages through V_UserVipItemSetting with one row per mid, counts those rows, and loads a row by
 * mid.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;
using Garletix.Common;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
    public class V_UserVipItemSettingService : ServiceBase<V_UserVipItemSetting>
    {
        public List<V_UserVipItemSetting> Page1(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Numbers the rows within each mid and keeps the one with new_index 1, then numbers
            // the survivors by mid and returns up to pageSize rows with numberIndex above
            // (pageIndex-1)*pageSize. For example, page 3 at size 10 returns numberIndex 21 to 30.
            // Which row of a mid survives is not fixed, because the partition is also ordered by
            // mid.
            string sql = $@" SELECT TOP (@1) * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY mid) AS numberIndex FROM (SELECT mid,id,name,carTypeId,areaId,amount,describe,pictureId,createTime,status,ROW_NUMBER() OVER(partition by mid order by mid)as new_index FROM V_UserVipItemSetting) A WHERE A.new_index=1)B WHERE numberIndex>((@0-1)*@1) ";
            var res = DbHelper.CurrentDb.Query<V_UserVipItemSetting>(sql, pageIndex, pageSize).ToList();
            return res;
        }
        public int GetCount()
        {
            // Uses the same one-row-per-mid reduction as Page1, so the count is the number of
            // distinct mid values.
            string sql = @" SELECT COUNT(1) FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY mid) AS numberIndex FROM (SELECT mid,id,name,carTypeId,areaId,amount,describe,pictureId,createTime,status,ROW_NUMBER() OVER(partition by mid order by mid)as new_index FROM V_UserVipItemSetting) A WHERE A.new_index=1)B ";
            int count = ExecuteScalar<int>(sql);
            return count;
        }
        public V_UserVipItemSetting GetModelById(string id)
        {
            // Looks up by mid, not by id, and returns the first matching row.
            var sql = "SELECT * FROM V_UserVipItemSetting WHERE mid=@0";
            return FirstOrDefault(sql, id);
        }
    }
}

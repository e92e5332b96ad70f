/*
 * Reads level standards from the V_WorkerLeavelInfoStandard view, where each row pairs a level
 * with one setting item and its required value. It has three uses: returning raw rows for level
 * matching, returning one row per level with its item remarks joined, and listing the items that a
 * given level lacks compared with the top level. IsExistUserLeavelInfoStandard combines area
 * lookup, the area's push settings and the standards list into one flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Repository;
using Garletix.Content.Model;
namespace Garletix.Content.Service
{
    public class V_WorkerLeavelInfoStandardService : ServiceBase<V_WorkerLeavelInfoStandard>
    { 
        /// <summary>
        /// 获取用户等级基础信息
        /// </summary>
        /// <returns></returns>
        public List<V_WorkerLeavelInfoStandard> GetUserLeavelInfoStandardList()
        {
            string szSql = "SELECT * FROM V_WorkerLeavelInfoStandard";
            return Query($"{szSql}").ToList();
        }

        /// <summary>
        /// 获取用户等级基础信息
        /// </summary>
        /// <returns></returns>
        public List<V_WorkerLeavelInfoStandard> GetLeavelInfoStandardList()
        {
            // The FOR XML PATH subquery joins every remark for the same leavelName as ",a,b", and
            // STUFF drops the first character, giving "a,b". DISTINCT then collapses the per-item
            // rows of a level into one row.
            string szSql = @"SELECT DISTINCT leavelCode,UserLeavel_id,leavelName,UserLeavelSetting_remorks=(STUFF(( SELECT ',' + UserLeavelSetting_remorks FROM V_WorkerLeavelInfoStandard WHERE leavelName = Test.leavelName FOR XML PATH('')), 1, 1, '') ) FROM V_WorkerLeavelInfoStandard AS Test ORDER BY leavelCode DESC";
            return Query($"{szSql}").ToList();
        }

        /// <summary>
        /// 指定城市是否开启等级制度
        /// 返回true:开启；false:不开启
        /// </summary>
        /// <returns></returns>
        public bool IsExistUserLeavelInfoStandard(string city)
        {
            // Resolves the city to its area and reads that area's level push settings, which come
            // back highest leavelCode first.
            var bllArea = new AreaService();
            var modelArea = bllArea.GetAreaByName(city);
            var bllPushAreaLeavelSetting = new WorkerPushAreaLeavelSettingService();
            var models = bllPushAreaLeavelSetting.GetLeavelPushByAreadId((modelArea?.cityId).ToString());
            bool bIsExist = true;

            // The result stays true when the area has no push settings or its top-ranked setting
            // has a status other than 1. With status 1 the result is true only when the standards
            // view returns no rows.
            if (models.FirstOrDefault() != null)
            {
                if (models.FirstOrDefault()?.status == 1)
                {
                    bIsExist = GetUserLeavelInfoStandardList().Count == 0 ? true : false;
                }
            }

            return bIsExist;
        }

        /// <summary>
        /// 获取用户等级基础信息中属于目前等级以上的列
        /// </summary>
        /// <returns></returns>
        public List<WorkerLeavelItem> GetUserLeavelInfoStandardList(Guid leavelId)
        {
            StringBuilder szSql = new StringBuilder();
            // A keeps rows of the top level or of @0, grouped by item. A row meeting both
            // conditions is counted once, so 'False' marks an item found only once in that set. If
            // @0 is the top level itself, all of its items come back.
            szSql.Append(";WITH A AS (SELECT UserLeavelSetting_remorks AS LeavalName,CASE WHEN COUNT(1)>1 THEN 'True' ELSE 'False' END AS LeavalValue FROM V_WorkerLeavelInfoStandard WHERE leavelCode=(SELECT MAX(leavelCode) FROM V_WorkerLeavelInfoStandard) OR UserLeavel_id=@0 GROUP BY UserLeavelSetting_remorks),");
            // B ranks each item as max code minus row count plus one. An item held by levels 3, 4
            // and 5 gives 5 - 3 + 1 = 3, which is its lowest level when those codes form an
            // unbroken run.
            szSql.Append("B AS(SELECT UserLeavelSetting_remorks AS LeavalItemName,(MAX(leavelCode)-COUNT(1)+1) AS LeavalItemSorted FROM V_WorkerLeavelInfoStandard GROUP BY UserLeavelSetting_remorks)");
            szSql.Append("SELECT A.*,B.LeavalItemSorted FROM A INNER JOIN B ON A.LeavalName=B.LeavalItemName WHERE LeavalValue='False' ORDER BY LeavalItemSorted");

            return Query<WorkerLeavelItem>($"{szSql.ToString()}", leavelId).ToList();
        }
    }

    /// <summary>
    /// Maps the LeavalName and LeavalValue columns of the level-difference query.
    /// </summary>
    public class WorkerLeavelItem
    {
        public string LeavalName { get; set; }

        public string LeavalValue { get; set; }
    }



}

/*
 * Reads V_UserLeavelInfoStandard, the per-level criteria rows that UserLeavelService matches users
 * against, and shapes them for display. It provides a per-level list with combined remarks, a
 * check tied to a city's level push setting, and a ranked list of items for one level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class V_UserLeavelInfoStandardService: ServiceBase<V_UserLeavelInfoStandard>
    {
        public List<V_UserLeavelInfoStandard> GetUserLeavelInfoStandardList() 
        {
            string sql = "SELECT * FROM V_UserLeavelInfoStandard";
            return Query<V_UserLeavelInfoStandard>(sql).ToList();
        }

        /// <summary>
        /// 获取司机等级信息并显示出来
        /// </summary>
        /// <returns></returns>
        public List<V_UserLeavelInfoStandard> GetLeavelInfoStandardList()
        {
            // FOR XML PATH('') joins the remarks of all rows sharing the leavelName into one
            // comma-led string, and STUFF drops the first comma; DISTINCT then leaves one row per
            // level.
            string sql = "SELECT DISTINCT leavelCode,UserLeavel_id,leavelName,UserLeavelSetting_remorks=(STUFF(( SELECT ',' + UserLeavelSetting_remorks FROM V_UserLeavelInfoStandard WHERE leavelName = Test.leavelName FOR XML PATH('')), 1, 1, '') ) FROM V_UserLeavelInfoStandard AS Test ORDER BY leavelCode DESC";
            return Query<V_UserLeavelInfoStandard>(sql).ToList();
        }

        public bool IsExistUserLeavelInfoStandard(string city)
        {
            bool resultJudge = true;
            var areaModel = new AreaService().GetAreaByName(city);
            var cityId = areaModel?.cityId;//判断等级设置开启关闭
            var lineLeavelModelList = new PushAreaLeavelSettingService().GetLeavelPushByAreadId(cityId.ToString());
            if (lineLeavelModelList?.FirstOrDefault() != null)
            {
                // The result turns false only when the city's first push setting has status 1 and
                // the view holds at least one row; the row count is not limited to the city.
                if (lineLeavelModelList?.FirstOrDefault()?.status == 1)
                {
                    resultJudge = (GetUserLeavelInfoStandardList().Count == 0) ? true : false;
                }
            }
            return resultJudge;
        }
        public List<DriverLeavelItem> GetUserLeavelInfoStandardList(Guid leavelId)
        {
            StringBuilder sb = new StringBuilder();
            // A gathers remarks from rows of the highest leavelCode or of the given level, and
            // marks a remark True when it appears in more than one of those rows; only False ones
            // survive the final filter.
            sb.Append(
                ";WITH A AS (SELECT UserLeavelSetting_remorks AS LeavalName,CASE WHEN COUNT(1)>1 THEN 'True' ELSE 'False' END AS LeavalValue FROM V_UserLeavelInfoStandard WHERE leavelCode=(SELECT MAX(leavelCode) FROM V_UserLeavelInfoStandard) OR UserLeavel_id=@0 GROUP BY UserLeavelSetting_remorks),");
            // B ranks each remark as the highest leavelCode carrying it, minus its row count, plus
            // one. Example: a remark on 3 rows with a top code of 5 gets 3.
            sb.Append(
                "B AS(SELECT UserLeavelSetting_remorks AS LeavalItemName,(MAX(leavelCode)-COUNT(1)+1) AS LeavalItemSorted FROM V_UserLeavelInfoStandard GROUP BY UserLeavelSetting_remorks)");
            sb.Append("SELECT A.*,B.LeavalItemSorted FROM A INNER JOIN B ON A.LeavalName=B.LeavalItemName WHERE LeavalValue='False' ORDER BY LeavalItemSorted");
            return Query<DriverLeavelItem>(sb.ToString(),leavelId).ToList();
        }
    }

    /// <summary>
    /// Holds a row of the remark query; since that query keeps only LeavalValue 'False', every
    /// returned item carries the text False.
    /// </summary>
    public class DriverLeavelItem
    {
        /// <summary>
        /// 等级名称
        /// </summary>
        public string LeavalName { get; set; }
        /// <summary>
        /// 等级是否展示
        /// </summary>
        public string LeavalValue { get; set; }
    }
}

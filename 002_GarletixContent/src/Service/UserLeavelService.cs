/*
 * Looks up user level records and works out which level a worker or a business user currently
 * qualifies for. The two GetCurrent methods load every criteria row from
 * V_UserLeavelInfoStandardService, sort the rows by leavelCode descending, group them by level id
 * and hand each group to a private matcher. The matcher compares each row's settingItem and
 * settingItemValue with the user property of that name, read through reflection. The first group
 * that fully matches supplies the level id, which GetModel then turns into a UserLeavel.
 */
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace Garletix.Content.Service
{
    /// <summary>
    /// 用户等级设置信息
    /// </summary>
    public class UserLeavelService : ServiceBase<UserLeavel>
    {
        public UserLeavel getLevelModelByUserId(string id)
        {
            // The correlation table links a user to a level, so the join returns the level columns
            // for the row whose useId equals the given id.
            string sql = "SELECT B.* FROM dbo.UserLeavelCorrelation A INNER JOIN  UserLeavel B ON A.userLeavelId=B.id WHERE A.useId=@0";
            return FirstOrDefault(sql, id);
        }
        public UserLeavel GetModel(string id)
        {
            UserLeavel model = FirstOrDefault("where id=@0", id);
            return model;
        }
        /// <summary>
        /// 根据areaId判断是否开启司机等级
        /// </summary>
        public List<UserLeavel> IsOpenUserLeavelByAreaId(string areaId)
        {
            return Query<UserLeavel>("WHERE areaId=@0", areaId).ToList();
        }
        /// <summary>
        /// 获取当前司机等级信息
        /// </summary>
        /// <param name="worker"></param>
        /// <returns></returns>
        public UserLeavel GetCurrentWorkerLeavelInfo(UserWorker worker)
        {
            List<V_UserLeavelInfoStandard> lineLeavelStandardModelList = new V_UserLeavelInfoStandardService().GetUserLeavelInfoStandardList();
            string leavelId = "";
            // GroupBy keeps groups in the order their first element appears, so sorting by
            // leavelCode first means the highest-coded level is tried first.
            foreach (var items in lineLeavelStandardModelList.OrderByDescending(temp => temp.leavelCode).GroupBy(temp => temp.UserLeavel_id).Select(temp4=>temp4.ToArray()))
            {
                // Once a level id is found the remaining groups are skipped, so the highest
                // matching level wins.
                if(string.IsNullOrEmpty(leavelId))
                {
                    leavelId = GetWorkerLeavelId(worker, items);
                }
            }
            // An empty id means no group matched every one of its rows, and the result is null.
            UserLeavel model = leavelId == "" ? null :new UserLeavelService().GetModel(leavelId);
            return model;
        }
        /// <summary>
        /// 获取当前司机等级信息
        /// </summary>
        /// <param name="driver"></param>
        /// <returns></returns>
        public UserLeavel GetCurrentDriverLeavelInfo(UserBusiness driver)
        {
            List<V_UserLeavelInfoStandard> lineLeavelStandardModelList = new V_UserLeavelInfoStandardService().GetUserLeavelInfoStandardList();
            string leavelId = "";
            foreach (var items in lineLeavelStandardModelList.OrderByDescending(temp => temp.leavelCode).GroupBy(temp => temp.UserLeavel_id).Select(temp4 => temp4.ToArray()))
            {
                if (string.IsNullOrEmpty(leavelId))
                {
                    leavelId = GetUserLeavelId(driver, items);
                }
            }
            UserLeavel model = leavelId == "" ? null : new UserLeavelService().GetModel(leavelId);
            return model;
        }

        /// <summary>
        /// 获取司机等级Id
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private string GetWorkerLeavelId(UserWorker driver, V_UserLeavelInfoStandard[] item)
        {
            string resultLeavelId = "";
            int count = 0;
            // count tallies rows whose criterion matched and i tallies rows seen; a property value
            // of null never equals the setting value, so that row counts as unmatched.
            int i = 0;
            foreach (var lineItems in item)
            {
                Type t = typeof(UserWorker);
                PropertyInfo[] pi = t.GetProperties();
                foreach (PropertyInfo p in pi)
                {
                    if (lineItems.settingItem.Equals(p.Name) && lineItems.settingItemValue.Equals(p.GetValue(driver, null)?.ToString()))
                    {
                        count++;
                    }
                }
                i++;
                // count == i holds only while every row so far has matched, and count >=
                // item.Count() holds only at the last row, so a level qualifies only when all its
                // rows match. Example: with three rows where the second fails, count is 2 when i
                // is 3 and the result stays empty.
                if (count == i && count >= item.Count())
                {
                    // The id is taken from the last row of the group, where the full match was
                    // confirmed.
                    resultLeavelId = lineItems.UserLeavelSettingCorrelaton_userLeavelId.ToString();
                    break;
                }
            }
            return resultLeavelId;
        }

        /// <summary>
        /// 获取司机等级Id
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private string GetUserLeavelId(UserBusiness driver, V_UserLeavelInfoStandard[] item)
        {
            string resultLeavelId = "";
            int count = 0;
            int i = 0;
            foreach (var lineItems in item)
            {
                Type t = typeof(UserBusiness);
                PropertyInfo[] pi = t.GetProperties();
                foreach (PropertyInfo p in pi)
                {
                    if (lineItems.settingItem.Equals(p.Name) && lineItems.settingItemValue.Equals(p.GetValue(driver, null)?.ToString()))
                    {
                        count++;
                    }
                }
                // A carAttribute of 3 on the user satisfies any carAttribute requirement. When the
                // values differ, this adds the match the reflection loop did not count; when they
                // are equal, the loop has already counted it.
                if (lineItems.settingItem.Equals("carAttribute") && driver.carAttribute.Equals(3) && !lineItems.settingItemValue.Equals(driver.carAttribute.ToString()))
                {
                    count++;
                }
                i++;
                if (count == i && count >= item.Count())
                {
                    resultLeavelId = lineItems.UserLeavelSettingCorrelaton_userLeavelId.ToString();
                    break;
                }
            }
            return resultLeavelId;
        }

        /// <summary>
        /// 获取司机当前最高等级id
        /// </summary>
        /// <returns></returns>
        public UserLeavel GetUserLeavelModel()
        {
            // Selects the level rows with the largest leavelCode, and the first is returned if
            // several share it.
            string sql = "SELECT * FROM UserLeavel WHERE leavelCode=( select max(leavelCode) from UserLeavel)";
            return FirstOrDefault(sql);
        }
    }
}

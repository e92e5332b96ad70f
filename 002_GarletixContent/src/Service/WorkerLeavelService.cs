/*
 * Works out a member level from the level standards view. Standard rows are grouped per level and
 * tested from the highest leavelCode down. The first level whose rows all match the user's
 * property values, read by reflection on UserWorker or UserBusiness, is loaded from WorkerLeavel.
 * It also reads a level by id, by area or through a user's correlation row, and returns the top
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using System.Linq.Expressions;
using System.Reflection;

namespace Garletix.Content.Service
{
    public class WorkerLeavelService : ServiceBase<WorkerLeavel>
    {
        public WorkerLeavel getLevelModelByUserId(string id)
        {
            // The user's level is found through the WorkerLeavelCorrelation link and not by
            // matching standards.
            string szSql = "SELECT B.* FROM dbo.WorkerLeavelCorrelation A INNER JOIN  WorkerLeavel B ON A.userLeavelId=B.id WHERE A.useId=@0";
            return FirstOrDefault(szSql, id);
        }

        public WorkerLeavel GetModel(string id)
        {
            WorkerLeavel model = FirstOrDefault($"where id=@0", id);
            return model;
        }

        /// <summary>
        /// 指定城市是否开启会员等级
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public List<WorkerLeavel> IsOpenUserLeavelByAreaId(string areaId)
        {
            // Despite the name, it returns every level row for the area. The list is empty when
            // the area has none.
            return Query<WorkerLeavel>($"WHERE areaId=@0", areaId).ToList();
        }

        /// <summary>
        /// 根据用户相关信息获取其相应会员属性
        /// </summary>
        public WorkerLeavel GetCurrentWorkerLeavelInfo(UserWorker worker)
        {
            List<V_WorkerLeavelInfoStandard> models = new V_WorkerLeavelInfoStandardService().GetUserLeavelInfoStandardList();

            string userLeavelId = "";
            // OrderByDescending comes before GroupBy, so groups appear highest leavelCode first
            // and each group holds all rule rows of one level. The loop keeps the first level that
            // matches and makes no further calls once userLeavelId is set.
            var leavelList = models.OrderByDescending(temp => temp.leavelCode).GroupBy(temp => temp.UserLeavel_id, temp3 => temp3).Select(temp3 => temp3.ToArray());
            foreach (var item in leavelList)
            {
                if (string.IsNullOrEmpty(userLeavelId))
                {
                    userLeavelId = GetWorkerLeavelId(worker, item);
                }
            }

            // An empty id means no level's rules all matched, so the result is null.
            WorkerLeavel model = (userLeavelId == "" ? null : new WorkerLeavelService().GetModel(userLeavelId));

            return model;
        }

        /// <summary>
        /// 根据用户相关信息获取其相应会员属性
        /// </summary>
        public WorkerLeavel GetCurrentDriverLeavelInfo(UserBusiness driver)
        {
            List<V_WorkerLeavelInfoStandard> models = new V_WorkerLeavelInfoStandardService().GetUserLeavelInfoStandardList();

            string userLeavelId = "";
            // Same highest-first grouping as the worker version, but rows are matched against
            // UserBusiness through GetUserLeavelId.
            var leavelList = models.OrderByDescending(temp => temp.leavelCode).GroupBy(temp => temp.UserLeavel_id, temp3 => temp3).Select(temp3 => temp3.ToArray());
            foreach (var item in leavelList)
            {
                if (string.IsNullOrEmpty(userLeavelId))
                {
                    userLeavelId = GetUserLeavelId(driver, item);
                }
            }

            WorkerLeavel model = (userLeavelId == "" ? null : new WorkerLeavelService().GetModel(userLeavelId));

            return model;
        }
        /// <summary>
        /// 内部获取工人用户等级方法
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private string GetWorkerLeavelId(UserWorker driver, V_WorkerLeavelInfoStandard[] item)
        {
            string userleavelid = "";
            int iRightCorrectNumber = 0;
            int iNow = 0;
            foreach (var temp in item)
            {
                Type type = typeof(UserWorker); //获取类型

                PropertyInfo[] pis = type.GetProperties();

                foreach (var pi in pis)
                {
                    // For each rule row, the property whose name equals settingItem is compared
                    // with settingItemValue as strings. A null property value never matches. Since
                    // property names are unique, a row adds at most one to the count.
                    if(temp.settingItem.Equals(pi.Name) && temp.settingItemValue.Equals(pi.GetValue(driver, null)?.ToString()))
                    {
                        iRightCorrectNumber++;
                    }
                }

                iNow++;
                // The level id is returned only when every row, up to the last one, has matched.
                // For three rows that all match, the count reaches 3 at the third row. After any
                // miss the count stays behind iNow, so "" is returned.
                if (iRightCorrectNumber == iNow && iNow>= item.Count())
                {
                    userleavelid = temp.UserLeavelSettingCorrelaton_userLeavelId.ToString();
                    break;
                }
            }

            return userleavelid;
        }

        /// <summary>
        /// 内部获取司机用户等级方法
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private string GetUserLeavelId(UserBusiness driver, V_WorkerLeavelInfoStandard[] item)
        {
            string userleavelid = "";
            int iRightCorrectNumber = 0;
            int iNow = 0;
            foreach (var temp in item)
            {
                Type type = typeof(UserBusiness); //获取类型

                PropertyInfo[] pis = type.GetProperties();

                foreach (var pi in pis)
                {
                    if (temp.settingItem.Equals(pi.Name) && temp.settingItemValue.Equals(pi.GetValue(driver, null)?.ToString()))
                    {
                        iRightCorrectNumber++;
                    }
                }

                //特殊处理
                if(temp.settingItem.Equals("carAttribute") && driver.carAttribute.Equals(3) && !temp.settingItemValue.Equals(driver.carAttribute.ToString()))
                {
                    iRightCorrectNumber++;
                }

                iNow++;
                if (iRightCorrectNumber == iNow && iNow >= item.Count())
                {
                    userleavelid = temp.UserLeavelSettingCorrelaton_userLeavelId.ToString();
                    break;
                }
            }

            return userleavelid;
        }

        public WorkerLeavel GetUserLeavelModel()
        {
            // Returns the level with the highest leavelCode. If several rows share that code,
            // FirstOrDefault keeps one of them.
            string sql = "SELECT * FROM WorkerLeavel WHERE leavelCode=( select max(leavelCode) from WorkerLeavel)";
            var result = FirstOrDefault(sql);
            return result;
        }


    }
}

/*
 * Maintains the link between a user id (useId) and a level id in UserLeavelCorrelation, and reads
 * users back by level. AddUserLeavelCorrelation inserts a row only when none exists for the useId
 * and otherwise updates the level of the existing rows, while DeleteHistoryData removes them. The
 * two Gets…ByUserLeavelId methods turn a list of PushAreaLeavelSetting into a quoted IN list and
 * join to the worker or business user table, filtered by carType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
namespace Garletix.Content.Service
{
    public class UserLeavelCorrelationService : ServiceBase<UserLeavelCorrelation>
    {
        /// <summary>
        /// 添加司机用户等级关系
        /// </summary>
        /// <param name="model"></param>
        public void AddUserLeavelCorrelation(UserLeavelCorrelation model)
        {
            bool flag = false;
            //判断用户存不存在
            string sql = "WHERE useId=@0 ";
            // Whether any row has this useId decides between insert and update; the rows are
            // loaded only to test that one exists.
            flag = DbHelper.CurrentDb.Query<UserLeavelCorrelation>(sql, model.useId).ToList().Any();
            if (!flag)
            {
                //不存在插入
                base.Insert(model);
            }
            else
            {
                // The update touches every row with the useId and changes only the level; other
                // fields of model are not written.
                string str = "UPDATE UserLeavelCorrelation SET userLeavelId =@0 WHERE useId =@1";
                DbHelper.CurrentDb.Execute(str,model.userLeavelId, model.useId);
            }
        }
        /// <summary>
        /// 根据userId 删除
        /// </summary>
        /// <param name="userid"></param>
        public void DeleteHistoryData(string userid) {
            base.Delete("WHERE useid=@0", userid);
        }
        /// <summary>
        /// 根据userLeavelId查询等级ids
        /// </summary>
        /// <param name="userLeavelId"></param>
        /// <returns></returns>
        public List<UserLeavelCorrelation> GetByUserLeavelId(string userLeavelId)
        {
            return Query("WHERE userLeavelId=@0", userLeavelId).ToList();
        }

        /// <summary>
        /// 根据司机等级查询多个司机
        /// </summary>
        /// <param name="userLeavelIds"></param>
        /// <param name="carType"></param>
        /// <returns></returns>
        public List<UserWorker> GetsWorkerByUserLeavelId(List<PushAreaLeavelSetting> userLeavelIds, int carType) {
            IEnumerable<Guid> ways = userLeavelIds.Select(ids => ids.userLeavelId);
            // Each Guid is quoted and joined, so levels g1 and g2 give 'g1','g2'. An empty list
            // joins to nothing and leaves just the two quotes, which the next check catches.
            string wayIds = "'" + string.Join("','", ways) + "'";
            if (wayIds == "''")
            {
                return new List<UserWorker>();
            }
            // The WHERE filter on U.carType drops correlation rows that have no matching worker,
            // so the LEFT JOIN acts like an inner join here.
            string sql = string.Format("SELECT U.* FROM  [UserLeavelCorrelation] AS UC LEFT JOIN  [USERWorker] AS U ON UC.useid=U.id WHERE userLeavelId IN({0}) AND U.carType={1}",wayIds,carType);
            return Query<UserWorker>(sql).ToList();
        }

        /// <summary>
        /// 根据司机等级查询多个司机
        /// </summary>
        /// <param name="userLeavelIds"></param>
        /// <param name="carType"></param>
        /// <returns></returns>
        public List<UserBusiness> GetsUserByUserLeavelId(List<PushAreaLeavelSetting> userLeavelIds, int carType)
        {
            IEnumerable<Guid> ways = userLeavelIds.Select(ids => ids.userLeavelId);
            string wayIds = "'" + string.Join("','", ways) + "'";
            if (wayIds!= "''")
            {
                string sql = string.Format("SELECT U.* FROM  [UserLeavelCorrelation] AS UC LEFT JOIN  [USERBusiness] AS U ON UC.useid=U.id WHERE userLeavelId IN({0}) AND U.carType={1}", wayIds, carType);
                return Query<UserBusiness>(sql).ToList();
            }
            // Unlike the worker variant, an empty level list yields null rather than an empty
            // list, so callers must check for null.
            return null;
              
        }
        /// <summary>
        /// 获取分配链接数量
        /// </summary>
        /// <returns></returns>
        public List<UserLeavelCorrelation> GetUserLeavel()
        {
            // Only useId is selected, so the other properties of the returned models keep their
            // default values.
            var sql = @" SELECT useId FROM UserLeavelCorrelation ";

            return Query<UserLeavelCorrelation>(sql).ToList();;
        }


        /// <summary>
        /// 根据司机id获取司机等级
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public UserLeavelCorrelation GetUserLeavelModel(string userid)
        {
            string sql = "SELECT * FROM UserLeavelCorrelation WHERE useId=@0";
            // Returns the first row for the user, or null when the user has no level row.
            return FirstOrDefault(sql, userid);
        }
    }
}

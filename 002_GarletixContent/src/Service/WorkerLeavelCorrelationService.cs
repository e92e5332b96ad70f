/*
 * Keeps a single worker-to-level link per user in WorkerLeavelCorrelation. It has methods to
 * upsert or delete that link, read it by user or by level, and list UserWorker rows linked to a
 * set of level ids and a worker type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
namespace Garletix.Content.Service
{
    public class WorkerLeavelCorrelationService : ServiceBase<WorkerLeavelCorrelation>
    {
        public void AddWorkerLeavelCorrelation(WorkerLeavelCorrelation model)
        {
            bool isExsit = false;
            // The existence check by useId picks between insert and update. An existing user only
            // has userLeavelId changed, so other fields of model are not written.
            isExsit = DbHelper.CurrentDb.Query<WorkerLeavelCorrelation>("WHERE useId=@0 ", model.useId).ToList().Any();
            if (!isExsit)
                Insert(model);
            else
                DbHelper.CurrentDb.Execute("UPDATE WorkerLeavelCorrelation SET userLeavelId =@0 WHERE useId =@1", model.userLeavelId, model.useId);
        }

        public void DeleteHistoryData(string userid)
        {
            Delete("WHERE useid=@0", userid);
        }

        public List<WorkerLeavelCorrelation> GetByUserLeavelId(string userLeavelId)
        {
            return Query<WorkerLeavelCorrelation>("WHERE userLeavelId=@0", userLeavelId).ToList();
        }

        public List<UserWorker> GetsWorkerByUserLeavelId(List<PushAreaLeavelSetting> userLeavelIds, int workerType)
        {
            // Each id is wrapped in quotes for the IN clause, so ids a and b become 'a','b'. An
            // empty list yields '' and the method returns null, not an empty list.
            var ids = userLeavelIds.Select(setting => setting.userLeavelId);
            var workerIds = "'" + String.Join("','", ids) + "'";
            if (workerIds != "''")
            {
                return   Query<UserWorker>(string.Format("SELECT U.* FROM  [WorkerLeavelCorrelation] AS UC LEFT JOIN  [USERWorker] AS U ON UC.useid=U.id WHERE userLeavelId IN({0}) AND U.WorkerType={1}", workerIds, workerType)).ToList();
            } else
            {
                return null;
            }
        }

        public List<WorkerLeavelCorrelation> GetUserLeavel()
        {
            // Only useId is selected, so every other property of the returned objects keeps its
            // default value.
            string sql = $@" SELECT useId FROM WorkerLeavelCorrelation ";
            return Query<WorkerLeavelCorrelation>(sql).ToList();
        }

        public WorkerLeavelCorrelation GetUserLeavelModel(string userid)
        {
            string szSql = @"SELECT * FROM WorkerLeavelCorrelation WHERE useId=@0";
            return FirstOrDefault(szSql, userid);
        }

    }
}

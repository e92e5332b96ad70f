/*
 * Records ActivityShareCorrelation links between a user and an ActivityShare and refuses a second
 * link for the same pair. It also lists links, counts them and pages joins with UserBusiness for
 * invite listings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityShareCorrelationService : ServiceBase<ActivityShareCorrelation>
    {
        /// <summary>
        /// First looks for a row with the same userId and ActivityShareId, and inserts only when
        /// none is found. Returns true after an insert and false when the pair already exists.
        /// </summary>
        public bool Add(ActivityShareCorrelation model)
        {
            var sql = new ActivityShareCorrelation();
            sql = base.FirstOrDefault(" SELECT * FROM ActivityShareCorrelation  WHERE userId =@0 and activityShareId=@1", model.userId,model.ActivityShareId);
            if (sql == null)
            {
                base.Insert(model);
                return true;
            }
            else
            {

                return false;
            }



        }
        public  List<ActivityShareCorrelation>  GetModelByInviteUserId(string ActivityShareId)
        {
            return base.Query("SELECT * FROM ActivityShareCorrelation  WHERE ActivityShareId =@0", ActivityShareId).ToList();
        }

        public Page<ActivityShareCorrelation> GetDriverInviteList(int page, int pageSize, string userId,  string status)
        {
            var strSql = new StringBuilder();
            // Joins on inviteUserId and keeps rows whose userId is @0 and whose invited user's
            // UserBusiness status equals @1.
            strSql.Append(@"  SELECT D.* FROM ActivityShareCorrelation AS D INNER JOIN [UserBusiness] AS U ON D.inviteUserId = U.id AND D.userId=@0 AND U.status=@1");

            return DbHelper.CurrentDb.Page<ActivityShareCorrelation>(page, pageSize, strSql.ToString(), userId, status);
        }



        public  int GetDriverInviteCount(Guid id)
        {
            var sql = "SELECT COUNT(*) FROM ActivityShareCorrelation WHERE userId=@0";
            return base.ExecuteScalar<int>(sql, id);

        }
        public Page<ActivityShareCorrelation> GetDriverInviteListByUserId(int page, int pageSize, string userId)
        {
            var strSql = new StringBuilder();
            // Here the join is on userId, and the userId argument is compared with
            // activityShareId, so callers pass a share id. U.name and U.tel are selected alongside
            // the correlation columns.
            strSql.Append(@"  SELECT D.*,U.name,U.tel FROM ActivityShareCorrelation AS D INNER JOIN [UserBusiness] AS U ON D.userId = U.id AND D.activityShareId=@0");

            return DbHelper.CurrentDb.Page<ActivityShareCorrelation>(page, pageSize, strSql.ToString(), userId);
        }

    }
}

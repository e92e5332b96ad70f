/*
 * Stores and queries links between a userId and an inviteUserId. Add skips a pair that already
 * exists. Single lookups go by inviteUserId, while paging, counting and listing go by userId. Only
 * the paged list joins UserBusiness to filter on the linked user's status.
 */
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Garletix.Common;
using Garletix.Content.Dto;
using Garletix.Content.Model;

//司机邀请关系数据服务类
namespace Garletix.Content.Service
{
    public class DriverInviteCorrelationService : ServiceBase<DriverInviteCorrelation>
    {

        public void Add(DriverInviteCorrelation model)
        {
            // Existing pairs are detected first, so adding the same pair again inserts nothing.
            var driverInvite = FirstOrDefault(" SELECT * FROM DriverInviteCorrelation  WHERE userId =@0 AND inviteUserId =@1 ", model.userId, model.inviteUserId);
            if (driverInvite == null)
            {
                Insert(model);
            }
        }
        /// <summary>
        /// 根据邀请人查询邀请关系
        /// </summary>
        /// <returns></returns>
        public DriverInviteCorrelation  GetModelByInviteUserId(string inviteUserId)
		{
            // Returns only the first link found for this inviteUserId, or null when there is none.
            return FirstOrDefault("SELECT * FROM DriverInviteCorrelation  WHERE inviteUserId =@0", inviteUserId);
        }

        public Page<DriverInviteCorrelation> GetDriverInviteList(int page,int pageSize,string userId,string status)
		{
            // The inner join keeps links whose inviteUserId user has the given status. userId and
            // status are bound in that order as @0 and @1.
            string sql = @"  SELECT D.* FROM DriverInviteCorrelation AS D INNER JOIN [UserBusiness] AS U ON D.inviteUserId = U.id AND D.userId=@0 AND U.status=@1";
            return DbHelper.CurrentDb.Page<DriverInviteCorrelation>(page, pageSize, sql, userId,status);
        }
        public int GetDriverInviteCount(Guid id)
		{
            string sql = "SELECT COUNT(*) FROM DriverInviteCorrelation WHERE userId=@0";
            // Counts every link for the user with no status filter, so the count can exceed what
            // GetDriverInviteList returns for one status.
            return ExecuteScalar<int>(sql, id);
        }
        public List<DriverInviteCorrelation> GetDriverInviteListById(Guid id)
		{
            string sql = "SELECT * FROM DriverInviteCorrelation WHERE userId=@0";
            // Returns every link for the user as a materialized list, again without the status
            // join.
            return Query<DriverInviteCorrelation>(sql, id).ToList();
        }
    }
}

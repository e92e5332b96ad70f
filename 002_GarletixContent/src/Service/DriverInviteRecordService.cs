/*
 * Reads and adds DriverInviteRecord rows keyed by the inviter's userId: GetModel returns one
 * user's latest record, GetDriverInviteList pages that user's records newest first, and Add
 * inserts as given.
 */
using System;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// DriverInviteRecordService apply 自动注释
    /// </summary>
    public class DriverInviteRecordService : ServiceBase<DriverInviteRecord>
    {
        public DriverInviteRecord GetModel(Guid id)
        {
            // Although the parameter is named id, it is matched against userId; top 1 with
            // createTime desc picks that user's most recent invite.
            string strSql = "select top 1 * from DriverInviteRecord where userId=@0 order by createTime desc";
            return this.FirstOrDefault(strSql, id);
        }

        /// <summary>
        /// 根据邀请人id获取邀请记录列表并分页
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<DriverInviteRecord> GetDriverInviteList(string userId,int page,int pageSize)
        {
            // The order clause travels inside the where string passed to Page, so every page lists
            // records newest first.
            string strWher = " where userId=@0 order by createTime desc";
            var inviteRecords = DbHelper.CurrentDb.Page<DriverInviteRecord>(page,pageSize,strWher,userId);
            return inviteRecords;
        }

        public void Add(DriverInviteRecord model)
        {
            this.Insert(model);
        }

    }
}

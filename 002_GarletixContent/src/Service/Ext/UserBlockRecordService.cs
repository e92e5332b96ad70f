/*
 * Keeps the block state of business users in two places: the isBlock flag on UserBusiness and
 * history rows in UserBlockRecord. A record whose remarks are null counts as still open, and the
 * row with the latest createTime counts as the current one. Blocking sets the flag and passes the
 * id to LoginTokenService; unblocking only clears the flag. Reads return paged history, the
 * current record, a total count, and the records whose finish time has passed for users still
 * flagged as blocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Content.Model;
using Garletix.Content.Model.Ext;
using Garletix.Content.ResponseModel;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Common.Sms;
namespace Garletix.Content.Service.Ext
{
    public class UserBlockRecordService : ServiceBase<UserBlockRecord>
    {
        /// <summary>
        /// 将之前未完成的记录中的remarks置为“重新设置锁定时间”
        /// </summary>
        /// <param name="uid"></param>
        public void ResetUserBlockRecord(Guid uid)
        {
            // Every open record for the user gets this fixed remark, so it no longer counts as
            // open; records that already carry remarks are left alone.
            DbHelper.CurrentDb.Execute("update [userblockrecord] set remarks='重新设置锁定时间' where userid=@0 and remarks is null", uid);
        }
        
        /// <summary>
        /// 当前用户账户锁定
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpdateIsBlock(Guid id)
        {

            string sql = @"update [UserBusiness] set isBlock=1 where id=@0";
            // Returns the number of UserBusiness rows changed, which is 0 for an unknown id; the
            // token update below runs either way.
            int result = Execute(sql,id);

            new LoginTokenService().UpdateLoginToken(id.ToString());

            return result;
        }
        /// <summary>
        /// 当前用户账户解锁
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpdateThemBlock(Guid id)
        {
            string sql = @"update [UserBusiness] set isBlock=0 where id=@0";
            // Unlike UpdateIsBlock, this makes no LoginTokenService call.
            int result = Execute(sql, id);
            return result;
        }

        /// <summary>
        /// 将未完成的记录设置新的值
        /// </summary>
        /// <param name="finishTime"></param>
        /// <param name="remarks"></param>
        /// <param name="managerUser"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool UpdateUserBlockRecode(DateTime finishTime, string remarks, string managerUser, Guid id)
        {
            // Targets the user's record with the greatest createTime, and if two records share
            // that time both are changed. @3 is bound once and used in both places. Returns true
            // when at least one row changed.
            string sql = @"update UserBlockRecord set finishedTime=@0,remarks=@1,managerUser=@2 where userid=@3 and createTime=(SELECT MAX(createTime) FROM UserBlockRecord WHERE userid=@3 )";
            int result = Execute(sql, finishTime, remarks, managerUser,id);
            return result > 0;
        }
        /// <summary>
        /// 根据id获取用户锁定记录
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Page<UserBlockRecord> getUserBlockRecord(int page, int pagesize, string id)
        {
            var sql = " WHERE userid=@0 ORDER BY finishedTime DESC";
            // Sorted by finishedTime, latest first; page and pagesize go straight to the Page
            // helper.
            return DbHelper.CurrentDb.Page<UserBlockRecord>(page, pagesize, sql, id);
        }
        /// <summary>
        /// 根据用户id获取
        /// </summary>
        /// <returns></returns>
        public List<UserBlockRecord> getManagerUser(Guid id)
        {
            List<object> paramList = new List<object>();
            // Uses the same latest-createTime rule as UpdateUserBlockRecode, so the list holds one
            // record, several on a tie, or none when the user has no records.
            string sql = "WHERE userid=@0 and createTime=(SELECT MAX(createTime) FROM UserBlockRecord WHERE userid=@0 )";
            paramList.Add(id);
            return this.Query<UserBlockRecord>(sql, paramList).ToList<UserBlockRecord>();
        }
        /// <summary>
        /// 获取一共被锁定了多少次
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetBlockCount(string userId)
        {
            var sql =
                $@"SELECT COUNT(*) FROM dbo.[UserBlockRecord] WHERE   userid = @0 ";
            // Counts every record for the user, including those closed by ResetUserBlockRecord.
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userId);
        }
        /// <summary>
        /// 获取修改时间的未完成的用户锁定记录
        /// </summary>
        /// <returns></returns>
        public List<UserBlockRecord> GetUserBlockRecordList()
        {
            StringBuilder sb = new StringBuilder();
            // The filters sit in the INNER JOIN's ON clause, which for an inner join selects the
            // same rows a WHERE clause would.
            sb.Append("SELECT UB.* FROM [UserBlockRecord] ");
            sb.Append("AS UB INNER JOIN [UserBusiness] AS U ON UB.userid = U.id ");
            // Unlike the worker version, this query has no interval or remarks filter; only the
            // user's record with the latest createTime is considered.
            sb.Append("AND UB.finishedTime <= GETDATE() AND U.isBlock = 1 ");
            sb.Append("AND UB.createTime = (SELECT MAX(createTime) FROM [UserBlockRecord] WHERE userid = UB.userid) ");
            return this.Query<UserBlockRecord>(sb.ToString()).ToList<UserBlockRecord>();
        }
        /// <summary>
        /// 发送短信息提醒
        /// </summary>
        /// <param name="tel"></param>
        public void SendUnfreezeMsg(string tel)
        {
            // Passes the phone number to the static SendUnfreezeMsg helper and does nothing else.
            Aliyu.SendUnfreezeMsg(tel);
        }
    }
}

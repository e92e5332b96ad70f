/*
 * Handles blocking for workers in the same way as for business users: the isBlock flag lives on
 * UserWorker and history rows live in WorkerBlockRecord. A record whose remarks are null counts as
 * open, and the row with the latest createTime counts as the current one. Blocking sets the flag
 * and passes the id to LoginTokenService, while unblocking only clears the flag. Besides paged
 * history and a count, it returns the full history newest first, the single latest record, and the
 * open records with interval 72 whose finish time has passed for workers still flagged as blocked.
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
    public class WorkerBlockRecordService : ServiceBase<WorkerBlockRecord>
    {
        /// <summary>
        /// 将之前未完成的记录中的remarks置为“重新设置锁定时间”
        /// </summary>
        /// <param name="uid"></param>
        public void ResetWorkerBlockRecord(Guid uid)
        {
            // Closes every open record for the worker with a fixed remark;
            // GetWorkerBlockRecordList then skips those rows because it requires remarks to be
            // null.
            DbHelper.CurrentDb.Execute("update [WorkerBlockRecord] set remarks='重新设置锁定时间' where userid=@0 and remarks is null", uid);
        }
        
        /// <summary>
        /// 当前用户账户锁定
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpdateIsBlock(Guid id)
        {

            string sql = @"update [UserWorker] set isBlock=1 where id=@0";
            // Returns the number of UserWorker rows changed; the token update runs even when that
            // number is 0.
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
            string sql = @"update [UserWorker] set isBlock=0 where id=@0";
            // Clears the flag only; block records and login tokens are left as they are.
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
            // Writes to the record with the worker's greatest createTime; on a tie, every tied row
            // changes. Returns true when any row changed.
            string sql = @"update WorkerBlockRecord set finishedTime=@0,remarks=@1,managerUser=@2 where userid=@3 and createTime=(SELECT MAX(createTime) FROM WorkerBlockRecord WHERE userid=@3 )";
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
        public Page<WorkerBlockRecord> getWorkerBlockRecord(int page, int pagesize, string id)
        {
            var sql = " WHERE userid=@0 ORDER BY finishedTime DESC";
            // Paged, with the latest finishedTime first.
            return DbHelper.CurrentDb.Page<WorkerBlockRecord>(page, pagesize, sql, id);
        }

        /// <summary>
        /// 根据当前用户id，和最新的lock时间
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<WorkerBlockRecord> getBlockInfoList(string id)
        {
            List<object> paramList = new List<object>();
            // Returns every record for the worker, newest first; getNewRecord returns only the
            // first row in this order.
            string sql = "WHERE userid=@0 order by createtime desc";
            paramList.Add(id);
            return this.Query<WorkerBlockRecord>(sql, paramList).ToList<WorkerBlockRecord>();

        }
        /// <summary>
        /// 获取一共被锁定了多少次
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetBlockCount(string userId)
        {
            var sql =
                $@"SELECT COUNT(*) FROM dbo.[WorkerBlockRecord] WHERE   userid = @0 ";
            // Counts all records for the worker, including those closed by ResetWorkerBlockRecord.
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userId);
        }
        /// <summary>
        /// 根据用户id获取
        /// </summary>
        /// <returns></returns>
        public List<WorkerBlockRecord> getManagerUser(Guid id)
        {
            List<object> paramList = new List<object>();
            // Returns only the rows with the latest createTime: usually one, several on a tie, and
            // none for a worker with no records.
            string sql = "WHERE userid=@0 and createTime=(SELECT MAX(createTime) FROM WorkerBlockRecord WHERE userid=@0 )";
            paramList.Add(id);
            return this.Query<WorkerBlockRecord>(sql, paramList).ToList<WorkerBlockRecord>();
        }
        /// <summary>
        /// 获取用户锁定最新的一条记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WorkerBlockRecord getNewRecord(Guid id)
        {
            // Returns null when the worker has no record; on a createTime tie, any one of the tied
            // rows may come back.
            string sql = "WHERE userid=@0 order by createTime desc";
            return this.FirstOrDefault(sql, id);
        }
        public List<WorkerBlockRecord> getBlockInfo(Guid id)
        {
            List<object> paramList = new List<object>();
            // Runs the same query as getManagerUser.
            string sql = "WHERE userid=@0 and createTime=(SELECT MAX(createTime) FROM WorkerBlockRecord WHERE userid=@0 )";
            paramList.Add(id);
            return this.Query<WorkerBlockRecord>(sql, paramList).ToList<WorkerBlockRecord>();
        }
        /// <summary>
        /// 获取修改时间的未完成的用户锁定记录
        /// </summary>
        /// <returns></returns>
        public List<WorkerBlockRecord> GetWorkerBlockRecordList()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT UB.* FROM [WorkerBlockRecord] ");
            sb.Append("AS UB INNER JOIN [UserWorker] AS U ON UB.userid = U.id ");
            // The ON-clause filters act as a WHERE clause for this inner join. A row qualifies
            // only when remarks is null, finishedTime has passed, interval equals 72 and the
            // worker is still flagged. Because there is no latest-record condition, one worker
            // appears once for each matching record.
            sb.Append("AND UB.finishedTime <= GETDATE()  AND U.isBlock = 1 and UB.interval=72  AND UB.remarks IS NULL");
            return this.Query<WorkerBlockRecord>(sb.ToString()).ToList<WorkerBlockRecord>();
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

using Aop.Api;
using Aop.Api.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using static Garletix.Common.DTEnums;
using Garletix.Common.Sms;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class WorkerWithdrawService : ServiceBase<WorkerWithdraw>
    {

        /// <summary>
        /// 锁定对象，防止多线程
        /// </summary>
        private static object lockWithdrawObject = new object();
        /// <summary>
        /// 添加一条提现记录
        /// </summary>
        /// <param name="model"></param>
        public void Add(WorkerWithdraw model)
        {

            // Passes the model straight to the base Insert; unlike AddWithdraw, no validation,
            // balance change or status defaults are applied here.
            Insert(model);
        }

        /// <summary>
        /// 更新一条提现记录
        /// </summary>
        /// <param name="model"></param>
        public void Modify(WorkerWithdraw model)
        {

            Update(model);
        }
        /// <summary>
        /// 更新其中某个字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // The argument is placed verbatim after SET, so callers must pass a whole SET clause,
            // with any WHERE of their own, in SQL text.
            string sql = "update [WorkerWithdraw] set {0}";
            int i = Execute(string.Format(sql, strWhere));
            // True when the statement changed at least one row.
            return i > 0;
        }

        /// <summary>
        /// 根据ID删除一个数据对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            try
            {
                // The result of Delete is not inspected, so a call that matches no row still
                // returns true.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                // Any exception from the delete is swallowed and reported only as false.
                return false;
            }
        }

        /// <summary>
        /// 不定列查询，增加别名方便关联查询
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<WorkerWithdraw> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starts from an always-true WHERE so every filter can be appended uniformly as " AND
            // ...".
            string sql = " WHERE 1=1 ";
            List<object> args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    // The key is lowercased only for the switch; the SQL below uses the original
                    // key text.
                    string key = item.Key.ToLower();
                    switch (key)
                    {
                        default:
                            // A filter is used only when its value is non-empty and its key passes
                            // IsColumnName. For example, {"bankName":"abc", "x y":"1"} yields "
                            // WHERE 1=1  AND bankName like '%'+@0+'%' " with args ["abc"], and "x
                            // y" is dropped.
                            if (!string.IsNullOrEmpty(item.Value) && IsColumnName(item.Key))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                // The placeholder index grows only when a value is added, so @0,
                                // @1 ... stay aligned with the order of args.
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // The order text is appended raw, so it must be empty or start with its own ORDER BY
            // keyword.
            sql += orderby;
            return DbHelper.CurrentDb.Page<WorkerWithdraw>(pageIndex, pageSize, sql, args.ToArray());
        }

        public List<WorkerWithdraw> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count, where and orderBy are formatted straight into the statement; an empty where
            // becomes 1=1 and an empty order becomes newest id first.
            string sql = string.Format("select top {0} * from [WorkerWithdraw] where {1} order by {2}", count, where, orderBy);
            return Query<WorkerWithdraw>(sql).ToList();
        }
        
        public void AddWithdrawShiShi(AddWithdrawInput input)
        {
            // The static lock serializes the two add methods across all instances in this process,
            // so two requests cannot both pass the balance checks in Validate before either
            // deducts.
            lock (lockWithdrawObject)
            {

                UserWorker user = null;
                UserBank bank = null;
                // Validate throws before anything is written, and it runs outside the try below,
                // so its errors reach the caller unwrapped and leave no record.
                Validate(input, out user, out bank);
                if (bank.bankName == "微信")
                {
                    // Sums today's 微信 withdrawals since local midnight, filtered by time and bank
                    // name only, whatever their status.
                    var todayAmount = DbHelper.CurrentDb.ExecuteScalar<decimal>("select sum(amount) from WorkerWithdraw where createTime > @time and bankName='微信'", new { time = DateTime.Today });
                    // The request is refused when it would bring the day's 微信 total to 100000 or
                    // more; with 99950 already taken, a request of 50 is refused and one of 49
                    // passes.
                    if (todayAmount + input.Amount >= 100000)
                    {
                        throw new BybExecptionExt("微信提现今日限额，请更换其他提现方式");
                    }

                }
                var workerWithdraw = new WorkerWithdraw();
                workerWithdraw.amount = input.Amount;
                workerWithdraw.bankName = bank.bankName;
                workerWithdraw.bankNo = bank.bankNo;
                workerWithdraw.bankUser = bank.userName;
                workerWithdraw.userId = user.id;
                workerWithdraw.applyStatus = 1;
                workerWithdraw.dealStatus = 1;
                workerWithdraw.createTime = DateTime.Now;
                workerWithdraw.remark = "工人实时提现";
                workerWithdraw.totalBalance = user.totalBalance;
                workerWithdraw.onAmount = user.onBalance;
                workerWithdraw.offAmount = user.offBalance;
                // The record is inserted before BeginTransaction, so it outlives an
                // AbortTransaction; the catch below depends on that to mark the record as failed.
                var id = DbHelper.CurrentDb.Insert(workerWithdraw);
                DbHelper.CurrentDb.BeginTransaction();
                string result = "操作失败";
                // Insert returns the new key as an object; it is turned back into a Guid for
                // DoWithdrawSelf.
                var wid = id.ToString().ToGuid();

                try
                {
                    // Withdrawal comes out of onBalance first. For example, with on 30, off 50 and
                    // an amount of 40, on goes to -10, the -10 is added to off (now 40), and on is
                    // set to 0. offBalance is left alone when it is not positive.
                    user.totalBalance = user.totalBalance - input.Amount;
                    user.onBalance = user.onBalance - input.Amount;
                    if (user.onBalance <= 0)
                    {
                        if (user.offBalance > 0)
                            user.offBalance = user.offBalance + user.onBalance;
                        user.onBalance = 0;
                    }
                    DbHelper.CurrentDb.Save(user);

                    // Automatic payout needs an account created more than seven days before today,
                    // more than three finished orders, and under 3000 withdrawn in 24 hours. The
                    // record inserted above counts toward that sum.
                    if (user.createTime < DateTime.Today.AddDays(-7) && new OrderService().GetWorkerFinishOrderCount(user.id.ToString()) > 3 && GetWorker24HourWithdrawAmount(user.id.ToString()) < 3000)
                    {
                        // DoWithdrawSelf opens its own BeginTransaction/CompleteTransaction on the
                        // same DbHelper.CurrentDb while this method's transaction is still open,
                        // and it also takes _lockobj while lockWithdrawObject is held.
                        new WorkerWithdrawService().DoWithdrawSelf(wid, (int)SendApplyProcess.Agree, (int)SendApplyProcess.Finish, string.Empty,input.Banktype);
                    }
                    else if (GetWorker24HourWithdrawAmount(user.id.ToString()) < 500)
                    {
                        new WorkerWithdrawService().DoWithdrawSelf(wid, (int)SendApplyProcess.Agree, (int)SendApplyProcess.Finish, string.Empty, input.Banktype);
                    }
                    // Reached whether or not a payout ran; a record with no payout keeps statuses
                    // 1/1.
                    result = "操作成功";
                    DbHelper.CurrentDb.CompleteTransaction();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                    // Rolls back the balance deduction, but not the withdrawal record, which was
                    // committed before the transaction began.
                    DbHelper.CurrentDb.AbortTransaction();
                    //申请成功异常，设置提现状态
                    if (wid != Guid.Empty) new WorkerWithdrawService().DoWithdrawSelf(wid, (int)SendApplyProcess.Agree, (int)SendApplyProcess.FinishFail, string.Empty,input.Banktype);
                                        
                    // Every failure inside the try, including one from the payout, is rethrown
                    // with the 提现失败 prefix.
                    throw new BybExecptionExt("提现失败" + ex.Message);

                }

            }
        }
        public void AddWithdraw(AddWithdrawInput input)
        {
            lock (lockWithdrawObject)
            {
            // Same validation as AddWithdrawShiShi, but with no 微信 daily cap and no automatic
            // payout.
            UserWorker user = null;
            UserBank bank = null;
            Validate(input, out user, out bank);

            try
            {
                // Here the insert falls inside the transaction, so a failure removes the record
                // together with the balance change.
                DbHelper.CurrentDb.BeginTransaction();
                var workerWithdraw = new WorkerWithdraw();
                workerWithdraw.amount = input.Amount;
                workerWithdraw.bankName = bank.bankName;
                workerWithdraw.bankNo = bank.bankNo;
                workerWithdraw.bankUser = bank.userName;
                workerWithdraw.userId = user.id;
                workerWithdraw.applyStatus = 1;
                workerWithdraw.dealStatus = 1;
                workerWithdraw.createTime = DateTime.Now;
                workerWithdraw.remark = "工人实时提现";
                workerWithdraw.totalBalance = user.totalBalance;
                workerWithdraw.onAmount = user.onBalance;
                workerWithdraw.offAmount = user.offBalance;
                DbHelper.CurrentDb.Insert(workerWithdraw);
                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                // Same deduction rule as in AddWithdrawShiShi: any shortfall in onBalance moves to
                // a positive offBalance, and onBalance is floored at 0.
                if (user.onBalance <= 0)
                {
                    if (user.offBalance > 0)
                        user.offBalance = user.offBalance + user.onBalance;
                    user.onBalance = 0;
                }
                DbHelper.CurrentDb.Save(user);
                DbHelper.CurrentDb.CompleteTransaction();

            }
            catch (Exception ex)
            {

                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("提现失败" + ex.Message);

            }
            }


        }

        
        /// <summary>
        /// Checks the daily request count, account freeze, withdrawal password, target account and
        /// available funds, in that order. It hands back the loaded worker and account through the
        /// out parameters, or throws BybExecptionExt at the first failure.
        /// </summary>
        private void Validate(AddWithdrawInput input, out UserWorker user, out UserBank bank)
        {
            if (!ConfigService.IsDev)
            {
                // The count check is skipped in dev mode. Since more than 9 is refused, a worker
                // can have at most ten counted requests from the day start passed here: the UTC
                // date at midnight, formatted as text with the current culture.
                if (GetWorkerDayWithdrawCount(input.UserId, DateTime.Now.ToUniversalTime().Date.ToString()) > 9)
                {
                    throw new BybExecptionExt("超过有效的提现申请次数");
                }

            }
            user = new UserWorkerService().GetById(input.UserId);
            #region 提现方式
            // Only a blocked account whose isCanWithdraw is NotExcute is refused; a blocked
            // account with any other setting may still withdraw.
            if (user.isBlock && user.isCanWithdraw == (int)IsCanWithdraw.NotExcute)
            {
                throw new BybExecptionExt("您的账户已冻结,暂不能提现,请联系客服");
            }
            // The entered password is DES-encrypted with the worker's salt and compared with the
            // stored cipher text. An empty stored password or empty encryption result is treated
            // as not yet set.
            string pwd = Common.DESEncrypt.Encrypt(input.Password, user.salt);
            if (!string.IsNullOrEmpty(pwd) && !string.IsNullOrEmpty(user.withdrawPwd))
            {
                if (!user.withdrawPwd.Equals(pwd))
                {
                    throw new BybExecptionExt("提现密码错误");
                }
            }
            else
            {
                throw new BybExecptionExt("请先设置提现密码");
            }
            bank = new UserBank();
            // An empty BankId picks the worker's default account by Banktype: 1 selects the first
            // type-1 entry from the 微信 list, and anything else the first type-2 entry from the 支付宝
            // list.
            if (string.IsNullOrWhiteSpace(input.BankId.ToString()) || Guid.Empty.Equals(input.BankId))
            {
                if (input.Banktype == 1)
                {
                    var banks = new UserBankService().GetWxList(user.id.ToString(), 3);
                    // First() throws InvalidOperationException when no entry matches, so that case
                    // does not reach the null check below.
                    bank = banks.Where(s => s.type == 1).First();
                }
                else
                {
                    var banks = new UserBankService().GetAliPayList(user.id.ToString(), 3);
                    bank = banks.Where(s => s.type == 2).First();
                }
            }
            else
            {
                bank = new UserBankService().GetBank(input.BankId);
            }
            if (bank == null)
            {
                throw new BybExecptionExt("支付宝帐号不存在");
            }
            // The account must belong to the same worker; a foreign account gets the same message
            // as a missing one.
            if (bank.userId != user.id)
            {
                throw new BybExecptionExt("支付宝帐号不存在");
            }
            // First balance check, against the cached totalBalance on the worker row.
            if (user.totalBalance < input.Amount)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }
            var workerTotalBalance = new AccountLogService().GetWorkerTotalAmount(user.id.ToString());
            var totalWithdrawAndApply = (new WorkerWithdrawService().GetWorkerWithdraw(user.id.ToString()) );
            // Second check, against the ledger: account-log total minus paid withdrawals. For
            // example, 1000 logged and 700 paid leaves 300, so a request of 350 is refused even if
            // totalBalance is higher.
            if (workerTotalBalance - totalWithdrawAndApply < input.Amount)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }
            
            #endregion

        }
        /// <summary>
        /// 获取工人已经提现的金额
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public decimal GetWorkerWithdraw(string userId)
        {
            // Counts only rows both approved and paid (2/2); pending and failed withdrawals are
            // excluded.
            string sql = @"SELECT sum(amount) from WorkerWithdraw WHERE userId=@0 and applystatus=2 and dealstatus=2";
            var amount = DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userId);
            return amount;
        }
        public decimal GetWorkerMonthWithdrawAmount(string userId)
        {
            // The DATEADD/DATEDIFF pair yields midnight on the first day of the current month on
            // the database clock.
            string sql = "SELECT sum(amount) from WorkerWithdraw WHERE userId=@0 and applystatus=2 and dealstatus=2 and createTime>DATEADD(MONTH, DATEDIFF(MONTH, 0, GETDATE()), 0)";
            var amount = DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userId);
            return amount;
        }
        /// <summary>
        /// 获取工人已经提现的金额
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public decimal GetWorkerDayWithdrawAmount(string userId)
        {
            // Paid withdrawals created after today's midnight by the database clock.
            string sql = @"SELECT sum(amount) from WorkerWithdraw WHERE userId=@0 and applystatus=2 and dealstatus=2  and createTime>CONVERT(date, GETDATE())";
            var amount = DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userId);
            return amount;
        }
        /// <summary>
        /// 获取工人已经提现的金额
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public decimal GetWorkerDayAllWithdrawAmount(string userId)
        {
            // Same window as above but with no status filter, so pending, rejected and failed rows
            // all count.
            string sql = "SELECT sum(amount) from WorkerWithdraw WHERE userId=@0   and createTime>CONVERT(date, GETDATE())";
            var amount = DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userId);
            return amount;
        }

        /// <summary>
        /// 获取当天已经提现的微信金额
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public decimal GetWorkerWithdrawByWx(string userId)
        {
            // The sum is filtered by date, status and bank name only. The date is the
            // application's today as a yyyy-MM-dd string, compared with createtime from its
            // midnight.
            string sql = @"SELECT sum(amount) from WorkerWithdraw WHERE createtime>=@0 and applystatus=2 and dealstatus=2 and bankname='微信'";
            var amount = DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, DateTime.Now.ToString("yyyy-MM-dd"));
            return amount;
        }
        private bool IsWorkDate()
        {
            TimeSpan a1 = new TimeSpan(6, 0, 0);//早上6点
            TimeSpan a2 = new TimeSpan(22, 0, 0);//晚上22点
            if (System.DateTime.Now.TimeOfDay >= a1 && System.DateTime.Now.TimeOfDay <= a2)
                return true;
            else
                return true;
        }
        /// <summary>
        /// 搜索提现列表记录
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="query"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_Withdraw> Search(int page, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // Reads from the V_WorkerWithdraw view and builds its WHERE the same way as Page.
            string sql = " SELECT * from V_WorkerWithdraw WHERE 1=1 ";
            List<object> args = new List<object>();
            if (query.Count > 0)
            {
                int i = 0;
                foreach (var item in query)
                {
                    string key = item.Key.ToLower();
                    switch (key)
                    {
                        // The keys "star" and "end" bound createTime inclusively. Their values are
                        // added even when empty, and a key outside the listed cases must pass
                        // IsColumnName.
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value) && IsColumnName(item.Key))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // As in Page, the order text is appended raw and needs its own ORDER BY.
            sql += orderby;
            return DbHelper.CurrentDb.Page<V_Withdraw>(page, pageSize, sql, args.ToArray());
        }
        /// <summary>
        /// 获取司机提现信息
        /// </summary>
        /// <returns></returns>
        public Page<V_Withdraw> GetWorkerWithdraw(int page, int pageSize, string userId)
        {
            // Newest first, one page at a time, for a single worker.
            string sql = "SELECT * from V_WorkerWithdraw WHERE userId=@0 ORDER BY createTime DESC";
            return DbHelper.CurrentDb.Page<V_Withdraw>(page, pageSize, sql, userId);
        }
        /// <summary>
        /// 获取用户最近一次提现
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public WorkerWithdraw GetWorkerLastestWithdraw(string userId)
        {
            // Returns null when the worker has no withdrawal at all; status is not considered.
            string sql = "SELECT top 1 * from WorkerWithdraw WHERE userId=@0 ORDER BY createTime DESC";
            return FirstOrDefault(sql, userId);
        }
        public WorkerWithdraw GetWorkerLastestWithdraw2(string userId)
        {
            // Finds a still-unpaid request from the last three minutes on the database clock, or
            // null.
            string sql = "select top 1 * from workerwithdraw where  userid=@0 and dealStatus=1 and createTime > DATEADD(minute,-3,getdate()) order by createtime desc";
            return FirstOrDefault(sql, userId);
        }

        public decimal GetWorker24HourWithdrawAmount(string userId)
        {
            // Covers the last 24 hours on the database clock and includes pending and paid rows;
            // only applyStatus 3, which GetApplyName labels rejected, is left out.
            string sql = "select sum(amount) from workerwithdraw where  userid=@0 and applyStatus !=3 and createTime > DATEADD(hour,-24,getdate())";
            return ExecuteScalar<decimal>(sql, userId);
        }
        /// <summary>
        /// 获取司机提现信息
        /// </summary>
        /// <returns></returns>
        public List<WorkerWithdraw> GetWorkerLastestWithdrawList()
        {
            // The eight most recent paid withdrawals across all workers.
            string sql = "SELECT top 8 * from WorkerWithdraw WHERE dealstatus=2 ORDER BY createTime DESC";
            return Query<WorkerWithdraw>(sql).ToList();
        }
        /// <summary>
        /// 获司机提现信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<WorkerWithdraw> GetWorkerCheckWithdrawList(string userId, string dt1, string dt2)
        {
            // Returns the worker's pending, rejected, or failed-transfer rows (dealStatus above 2,
            // which includes the 4 set by DoWithdraw) between dt1 and dt2 inclusive.
            string sql = "SELECT  * from WorkerWithdraw WHERE  userid=@0 and (applyStatus=1 or applyStatus=3 or dealstatus>2) and createTime>=@1 and createTime<=@2  ORDER BY createTime DESC";
            return Query<WorkerWithdraw>(sql, userId, dt1, dt2).ToList();
        }
        /// <summary>
        /// 获取司机当天的提现状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public V_Withdraw GetWorkerDayWithdraw(string userId, string date)
        {
            StringBuilder sb = new StringBuilder();
            // Matches three states: pending rows by createTime, and approved rows, paid or not, by
            // dealTime; all are compared against the same @1 date.
            sb.Append("SELECT * FROM  V_WorkerWithdraw WHERE userId=@0 AND");
            sb.Append("((applyStatus=1 AND dealStatus=1 AND createTime>=@1)");
            sb.Append(" OR (applyStatus=2 AND dealStatus=2 AND dealTime>=@1)");
            sb.Append(" OR (applyStatus =2 AND dealStatus=1 AND dealTime>=@1))");
            // With no ORDER BY, which matching row comes back is up to the database; null when
            // none match.
            var rt = DbHelper.CurrentDb.FirstOrDefault<V_Withdraw>(sb.ToString(), userId, date);
            return rt;
        }

        /// <summary>
        /// 获取司机当天的提现状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public int GetWorkerDayWithdrawCount(string userId, string date)
        {
            StringBuilder sb = new StringBuilder();
            // The same three-state predicate as GetWorkerDayWithdraw, counted; Validate relies on
            // this count for the daily limit.
            sb.Append("SELECT count(1) FROM  V_WorkerWithdraw WHERE userId=@0 AND");
            sb.Append("((applyStatus=1 AND dealStatus=1 AND createTime>=@1)");
            sb.Append(" OR (applyStatus=2 AND dealStatus=2 AND dealTime>=@1)");
            sb.Append(" OR (applyStatus =2 AND dealStatus=1 AND dealTime>=@1))");
            var rt = DbHelper.CurrentDb.ExecuteScalar<int>(sb.ToString(), userId, date);
            return rt;
        }

        /// <summary>
        /// 获取司机当天的提现状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public V_Withdraw GetWorkerWithdraw(string userId, string date)
        {
            StringBuilder sb = new StringBuilder();
            // The same predicate applied to the base table joined with UserWorker, so the row
            // carries the worker's name and tel when mapped into V_Withdraw.
            sb.Append(@"SELECT  t1.id, t1.userId, t1.amount, t1.bankName, t1.bankNo, t1.bankUser, t1.createTime, t1.dealTime, t1.applyStatus, t1.dealStatus, t1.remark, t1.totalBalance, t1.onAmount, t1.offAmount, t2.name, t2.tel FROM         dbo.WorkerWithdraw AS t1 INNER JOIN dbo.[UserWorker] AS t2 ON t1.userId = t2.id where t1.userId=@0 and ");
            sb.Append("((t1.applyStatus=1 AND t1.dealStatus=1 AND t1.createTime>=@1)");
            sb.Append(" OR (t1.applyStatus=2 AND t1.dealStatus=2 AND t1.dealTime>=@1)");
            sb.Append("  OR (t1.applyStatus =2 AND t1.dealStatus=1 AND t1.dealTime>=@1))");
            var rt = DbHelper.CurrentDb.FirstOrDefault<V_Withdraw>(sb.ToString(), userId, date);
            return rt;
        }

        /// <summary>
        /// 获取提现信息
        /// </summary>
        /// <param name="query"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public decimal GetWithdrawByType(Dictionary<string, string> query, int type)
        {
            string sql = " SELECT SUM(amount) from V_WorkerWithdraw WHERE 1=1 ";
            // Type 1 sums approved-and-paid rows, and type 2 sums rows where neither status is 2;
            // any other type adds no status filter.
            switch (type)
            {
                case 1://审核通过
                    sql += " AND (applyStatus =2 AND dealStatus =2) ";
                    break;
                case 2:
                    sql += " AND (applyStatus !=2 AND dealStatus !=2) ";
                    break;
            }
            List<object> args = new List<object>();
            if (query.Count > 0)
            {
                int i = 0;
                foreach (var item in query)
                {
                    string key = item.Key.ToLower();
                    switch (key)
                    {
                        // "name" matches the view's name column by substring; "star" and "end"
                        // bound createTime as in Search.
                        case "name":
                            sql += string.Format(" AND name like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value) && IsColumnName(item.Key))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // Returns the sum only; no ordering is applied.
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, args.ToArray());
        }

        private static bool IsColumnName(string name)
        {
            // Keys must start with a letter or underscore and then hold only letters, digits,
            // underscores or dots, so "t1.name" passes while keys with spaces, quotes, brackets or
            // dashes are skipped.
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_\.]*$");
        }

        /// <summary>
        /// Separate from lockWithdrawObject and shared by DoWithdrawSelf and DoWithdraw.
        /// AddWithdrawShiShi takes the two locks in the order lockWithdrawObject then _lockobj.
        /// </summary>
        private static object _lockobj = new object();
        /// <summary>
        /// 自己处理
        /// </summary>
        /// <param name="id"></param>
        public void DoWithdrawSelf(Guid id, int apply, int deal, string c,int bankType = 2)
        {
            bool transferred = false;
            try
            {
                lock (_lockobj)
                {
                    var withdraw = FirstOrDefault("where id=@0", id);
                    if (withdraw == null) throw new BybExecptionExt("请确认是否工人提现信息");
                    // Only an agreed-and-finished record is refused here; rejected or
                    // failed-transfer records may be processed again.
                    if (withdraw.dealStatus == (int)SendApplyProcess.Finish && withdraw.applyStatus == (int)SendApplyProcess.Agree)
                    {
                        throw new BybExecptionExt("已经处理了该笔工人的提现申请");
                    }
                    var user = new UserWorkerService().GetById(withdraw.userId.ToString());
                    if (user == null)
                    {
                        throw new BybExecptionExt("该工人不存在");
                    }
                    DbHelper.CurrentDb.BeginTransaction();
                    if (ConfigService.IsDev)
                    {
                        // In dev mode the payout is replaced with 0.1, or 1 for 微信. The lowered
                        // amount is what gets logged, transferred and saved on the record.
                        withdraw.amount = (decimal)0.1;
                        if (withdraw.bankName == "微信")
                        {
                            withdraw.amount = 1;
                        }
                    }
                    // Only a Finish outcome writes a ledger entry and moves money; any other deal
                    // value just updates the statuses below and returns no balance.
                    if (deal == (int)SendApplyProcess.Finish)
                    {//如果转账成功
                        AccountLog accountLog = new AccountLog();
                        accountLog.amount = withdraw.amount;
                        accountLog.brokerage = 0;
                        accountLog.createTime = DateTime.Now;
                        accountLog.fromName = "自己";
                        accountLog.fromUser = withdraw.bankName + Utils.ReplaceToNewChar(withdraw.bankNo);
                        accountLog.giveby = (int)GiveBy.Worker;
                        // The ledger entry records the worker's onAmount, offAmount and
                        // totalBalance as loaded, and the save comes before the transfer, so a
                        // failed transfer rolls it back.
                        accountLog.offAmount = user.offAmount;
                        accountLog.onAmount = user.onAmount;
                        accountLog.totalBalance = user.totalBalance;
                        accountLog.type = (int)BalanceType.Withdraw;
                        accountLog.userId = user.id;
                        accountLog.parentId = user.id;
                        accountLog.parentName = user.name;
                        accountLog.userType = (int)AccountLogUserType.Worker;
                        DbHelper.CurrentDb.Save(accountLog);


                        // Performs the actual transfer and saves its reference number on the
                        // record; it throws if the provider reports an error.
                        TodoExecute(accountLog, withdraw);
                        transferred = true;



                        //给工人发消息提示
                        Service.MessageService msgsvc1 = new Service.MessageService();
                        AddMsgInput input = new AddMsgInput()
                        {
                            Content = "您的提现款项已到" + withdraw.bankName + "账户，请注意查收.",
                            Title = "您的提现已通过",
                            MessageType = MessageType.System,
                            UserId = user.id,
                            MsgGetType = MsgGetType.Worker,
                            SendType = MsgSendType.SignalSend,
                            OrderNo = "1"
                        };


                        msgsvc1.AddMsg(input);
                    }
                    // The caller's apply and deal values are written as given, and dealTime marks
                    // when the record was settled.
                    withdraw.applyStatus = apply;
                    withdraw.dealStatus = deal;
                    withdraw.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(withdraw);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
            }
            catch (Exception ex)
            {
                if (transferred)
                {
                    // The money has gone out: what was saved stays and the withdrawal is marked
                    // done, so it is not paid a second time. The failed step is only logged, since
                    // the calling withdrawal would roll the payout's records back on an exception.
                    WxPayAPI.Log.Error(this.GetType().ToString(), "工人提现转账后异常：" + ex.Message);
                    DbHelper.CurrentDb.Execute("update [WorkerWithdraw] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
                    DbHelper.CurrentDb.CompleteTransaction();
                    return;
                }
                // Nothing was paid, so the transaction opened above is rolled back and the error
                // is passed on.
                DbHelper.CurrentDb.AbortTransaction();
                //将异常抛出到表现层
                throw ex;
            }
        }

        /// <summary>
        /// 处理司机的提现
        /// </summary>
        /// <param name="id"></param>
        public void DoWithdraw(Guid id, int apply, int deal, string c)
        {
            bool transferred = false;
            try
            {
                lock (_lockobj)
                {
                    var withdraw = FirstOrDefault("where id=@0", id);
                    if (withdraw == null) throw new BybExecptionExt("请确认是否工人提现信息");
                    // Refuses a record already paid, already rejected, or already tagged with a
                    // failure remark by the transfer-failure branch below.
                    if ((withdraw.dealStatus == (int)SendApplyProcess.Finish && withdraw.applyStatus == (int)SendApplyProcess.Agree)
                        || withdraw.applyStatus == (int)SendApplyProcess.Fail
                        || (withdraw.remark != null && withdraw.remark.StartsWith("转账失败原因:")))
                    {
                        throw new BybExecptionExt("已经处理了该笔工人的提现申请");
                    }
                    var user = new UserWorkerService().GetById(withdraw.userId.ToString());
                    if (user == null)
                    {
                        throw new BybExecptionExt("该工人不存在");
                    }
                    DbHelper.CurrentDb.BeginTransaction();
                    if (ConfigService.IsDev)
                    {
                        withdraw.amount = (decimal)0.1;
                    }
                    //用户余额
                    decimal data1 = user.totalBalance;
                    //用户提现总额，包括处理中的
                    List<WorkerWithdraw> list = Fetch("where userId=@0", withdraw.userId);
                    // These amounts come fresh from the database, so the dev-mode override above
                    // does not enter the comparison.
                    decimal data2 = list != null ? list.Sum(w => w.amount) : 0;//数据库提现记录金额

                    decimal data3 = new AccountLogService().GetWithdrawnAmount(withdraw.userId.ToString());//已经提现的金额

                    if (data3.CompareTo(data1 + data2) != 0)
                    {
                        throw new BybExecptionExt("司机提现金额不匹配，不能提现");
                    }
                    try
                    {
                        // Writes an audit line for the current manager. Any error in this block is
                        // swallowed, so logging never stops the status change.
                        String address = ManagerUtils.GetCurrentUser().real_name;//修改人姓名
                        if (!String.IsNullOrEmpty(address))
                        {
                            Manager m = AppService.ManagerService.GetModel(address);
                            if (m != null && user != null)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat("用户:{0} 将工人 {1} 的申请提现信息：\r\n", m.user_name, user.name + "_" + user.tel);
                                // The reason c is appended to the label only when the request is
                                // rejected or the transfer is marked failed.
                                sb.AppendFormat("审核状态改为:{0} ,处理状态修改为: {1}", apply == (int)SendApplyProcess.Fail ? GetApplyName(apply.ToString()) + c : GetApplyName(apply.ToString()), deal == (int)SendApplyProcess.FinishFail ? GetDealName(deal.ToString()) + c : GetDealName(deal.ToString()));
                                AppService.ManagerLogService.Add(m.id, m.user_name, ActionEnum.update.ToString(), sb.ToString(), null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    // Same ledger-then-transfer order as DoWithdrawSelf, followed here by an
                    // in-app message and an SMS.
                    if (deal == (int)SendApplyProcess.Finish)
                    {

                        AccountLog accountLog = new AccountLog();
                        accountLog.amount = withdraw.amount;
                        accountLog.brokerage = 0;
                        accountLog.createTime = DateTime.Now;
                        accountLog.fromName = "自己";
                        accountLog.fromUser = withdraw.bankName + Utils.ReplaceToNewChar(withdraw.bankNo);
                        accountLog.giveby = (int)GiveBy.Worker;
                        accountLog.offAmount = user.offAmount;
                        accountLog.onAmount = user.onAmount;
                        accountLog.totalBalance = user.totalBalance;
                        accountLog.type = (int)BalanceType.Withdraw;
                        accountLog.userId = user.id;
                        accountLog.parentId = user.id;
                        accountLog.parentName = user.name;
                        accountLog.userType = (int)AccountLogUserType.Worker;
                        DbHelper.CurrentDb.Save(accountLog);


                        TodoExecute(accountLog, withdraw);
                        transferred = true;



                        //给工人发消息提示
                        Service.MessageService msgsvc1 = new Service.MessageService();
                        AddMsgInput input = new AddMsgInput()
                        {
                            Content = "您的提现款项已到支付宝账户，请注意查收.",
                            Title = "您的提现已通过",
                            MessageType = MessageType.System,
                            UserId = user.id,
                            MsgGetType = MsgGetType.Worker,
                            SendType = MsgSendType.SignalSend,
                            OrderNo = "1"
                        };
                        msgsvc1.AddMsg(input);
                        //短信
                        Garletix.Common.Sms.Aliyu.SendMsg(user.tel, user.name, withdraw.amount.ToString());
                    }
                    // Rejection returns the amount to totalBalance and onBalance. This branch and
                    // the transfer-failure branch below never both run: a reject that also carries
                    // FinishFail and a reason goes only to the branch below.
                    if (apply == (int)SendApplyProcess.Fail && (deal != (int)SendApplyProcess.FinishFail || string.IsNullOrEmpty(c)))
                    {
                        user.totalBalance += withdraw.amount;
                        user.onBalance += withdraw.amount;
                        //给工人发消息提示
                        Service.MessageService msgsvc1 = new Service.MessageService();
                        AddMsgInput input = new AddMsgInput()
                        {
                            Content = "您的提现已拒绝，拒绝理由为：" + c,
                            Title = "您的提现已拒绝",
                            MessageType = MessageType.System,
                            UserId = user.id,
                            MsgGetType = MsgGetType.Worker,
                            SendType = MsgSendType.SignalSend,
                            OrderNo = "1"
                        };
                        msgsvc1.AddMsg(input);
                        DbHelper.CurrentDb.Save(user);
                    }


                    // A failed transfer with a reason tags the remark, which blocks any later
                    // processing at the check above, and refunds the same way as a rejection.
                    if (deal == (int)SendApplyProcess.FinishFail && !string.IsNullOrEmpty(c))
                    {//如果转账失败
                        withdraw.remark = "转账失败原因:" + c;
                        user.totalBalance += withdraw.amount;
                        user.onBalance += withdraw.amount;
                        //给工人发消息提示
                        Service.MessageService msgsvc1 = new Service.MessageService();
                        AddMsgInput input = new AddMsgInput()
                        {
                            Content = "您的提现转账失败，失败原因为：" + c,
                            Title = "您的提现转账失败",
                            MessageType = MessageType.System,
                            UserId = user.id,
                            MsgGetType = MsgGetType.Worker,
                            SendType = MsgSendType.SignalSend,
                            OrderNo = "1"
                        };
                        msgsvc1.AddMsg(input);
                        DbHelper.CurrentDb.Save(user);
                        // The stored dealStatus becomes 4 in place of the FinishFail value passed
                        // in.
                        deal = 4;
                    }
                    withdraw.applyStatus = apply;
                    withdraw.dealStatus = deal;
                    withdraw.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(withdraw);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
            }
            catch (Exception ex)
            {
                // Unlike DoWithdrawSelf, the error is rethrown even after the paid record has been
                // committed.
                if (transferred)
                {
                    // The money has gone out: what was saved stays and the withdrawal is marked
                    // done, so processing it again does not pay a second time.
                    DbHelper.CurrentDb.Execute("update [WorkerWithdraw] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
                else
                {
                    DbHelper.CurrentDb.AbortTransaction();
                }
                //将异常抛出到表现层
                throw ex;
            }
        }

        /// <summary>
        /// Chooses the transfer by the exact bankName text. Any other name makes no transfer and
        /// throws nothing, so callers go on to mark the record paid.
        /// </summary>
        private void TodoExecute(AccountLog accountLog, WorkerWithdraw model)
        {
            if (model.bankName == "支付宝")
            {
                // bankNo is the payee account and bankUser the payee name; the amount is taken
                // from the ledger entry, so it matches what was logged.
                AlipayFundTransUniTransferResponse response = Common.AliPay.app.AliAppApiPlay.Transfer(model.bankNo, model.bankUser, accountLog.amount, "搬运帮", "转账到用户");

                if (response.IsError)
                    throw new BybExecptionExt(response.SubMsg);

                // The provider's OutBizNo is saved on the record at once, before the caller's
                // final save.
                model.outTransNo = response?.OutBizNo;
                Save(model);
            }
            else if (model.bankName == "微信")
            {
                // Each call builds a fresh order number with the prefix "tixian". The app id,
                // merchant id, secret and certificate path come from ConfigService.
                var root = WxPayAPI.WxAppApiPay.Transfer("tixian" + Utils.GetOrderNumber(), accountLog.amount, model.bankNo, model.bankUser,
                    "搬运帮工人提现", ConfigService.SPBILL_CREATE_IP,
                    ConfigService.WorkerWxPay_APPID, ConfigService.WorkerWxPay_MchId, ConfigService.WorkerWxPay_AppSecret, ConfigService.WxWorkerCertPath);
                // Any result_code other than SUCCESS throws with err_code_des, before transferred
                // is set in the caller.
                if (root["result_code"].ToString() != "SUCCESS")
                    throw new BybExecptionExt(root["err_code_des"].ToString());

                // payment_no is stored as the outside transfer reference.
                model.outTransNo = root["payment_no"].ToString();
                Save(model);
            }
        }
        private String GetApplyName(String type)
        {

            // Used only for the audit text in DoWithdraw: "3" and "2" get their own labels, and
            // every other value, including "1", falls to the pending label.
            switch (type)
            {
                case "3":
                    return "拒绝";
                case "2":
                    return "同意";
                default:
                    return "待审核";
            }
        }
        private String GetDealName(String type)
        {
            // Maps "2" and "3" to their own labels; "1" and any other value, such as the 4 set by
            // DoWithdraw, read as not yet transferred.
            switch (type)
            {
                case "1":
                    return "未转账";
                case "2":
                    return "已转账";
                case "3":
                    return "转账失败";
                default:
                    return "未转账";

            }

        }
    }
}

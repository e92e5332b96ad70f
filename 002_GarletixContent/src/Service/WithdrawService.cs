using System.Collections.Generic;
using System.Data;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using Aop.Api.Response;
using Garletix.Common.AliPay.app;
using System;  
using System.Runtime.CompilerServices;  
using System.Runtime.Remoting.Messaging;
using System.Text;
using WxPayAPI;
using Garletix.Content.Dto;
using Garletix.Common;
using Garletix.Common.Sms;
using static Garletix.Common.DTEnums;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Takes Insert, Update, Delete, Query, FirstOrDefault, Fetch, Save and Execute from
    /// ServiceBase&lt;Withdraw&gt;. The only fields are static locks, so the methods can create
    /// fresh WithdrawService instances without losing state.
    /// </summary>
    public class WithdrawService:ServiceBase<Withdraw>
    {
        #region 增删改

        public void Add(Withdraw model)
        {
            base.Insert(model);
        }

        public void Modify(Withdraw model)
        {
            base.Update(model);
        }
        /// <summary>
        /// 根据条件更新字段
        /// </summary>
        /// <param name="strWhere">条件</param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string strsql = string.Format("update [Withdraw] set {0}", strWhere);
            int i = this.Execute(strsql);
            // Returns true only when the statement changed at least one row.
            return i > 0;
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id">唯一ID</param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            try
            {
                // Any exception from Delete, including a database error, is swallowed and reported
                // as false, so callers get no error detail.
                base.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 分页查询信息
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions">条件实体</param>
        /// <param name="orderby">排序字段</param>
        /// <returns></returns>
        public Page<Model.Withdraw> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;//下标仍然必须从0开始，因为该参数是数组中的位置
                // Placeholders are numbered by how many values are already in parms, so they stay
                // aligned when empty values are skipped; e.g. {name:"", tel:"138"} adds only " AND
                // tel like '%'+@0+'%' " with parms ["138"].
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // The name case builds exactly the same LIKE clause as the default case.
                        case "name":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // The dictionary key is written into the SQL as the column name;
                                // only the value is passed as a parameter.
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                parms.Add(item.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                parms.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended as written, so the caller must pass a complete ORDER BY clause
            // or an empty string.
            sql += orderby;
            return DbHelper.CurrentDb.Page<Model.Withdraw>(pageIndex, pageSize, sql, parms.ToArray());
        }

        /// <summary>
        /// 获得指定数量的数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Withdraw> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // An empty where matches every row and an empty orderBy sorts by id descending; count
            // is written straight into TOP.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string strsql = string.Format("select top {0} * from [Withdraw] where {1} order by {2}", count, where, orderBy);
            return Query<Model.Withdraw>(strsql).ToList();
        }

        /// <summary>
        /// 获得最近10天成功提现列表
        /// </summary>
        /// <returns></returns>
        public List<Model.Withdraw> GetWithdrawAllList()
        {
            // getdate()-10 subtracts ten days in SQL Server; at most six rows with dealstatus 2
            // are returned, newest first.
            string sql = "select top 6 * from [Withdraw] where createTime>getdate()-10 and dealstatus=2  order by createTime desc";
           

            return DbHelper.CurrentDb.Query<Model.Withdraw>(sql).ToList();
        }
        /// <summary>
        /// 获得司机在指定时间段内待审核、拒绝或转账异常的提现列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public List<Model.Withdraw> GetCheckWithdrawList(string userId, string dt1, string dt2)
        {

            // Matches applyStatus 1 or 3, or any dealstatus above 2, inside the inclusive
            // createTime range; the parameters bind in the order userId, dt1, dt2.
            string sql = "SELECT  * from Withdraw WHERE  userid=@0 and (applyStatus=1 or applyStatus=3 or dealstatus>2) and createTime>=@1 and createTime<=@2  ORDER BY createTime DESC";

            return this.Query<Model.Withdraw>(sql, userId, dt1, dt2).ToList();
        }
        /// <summary>
        /// 司机随时可以提现功能
        /// </summary>
        /// <param name="input"></param>
        public void AddWithdrawOnAnyTime(AddWithdrawInput input)
        {
            // AddWithdraw takes the same static lock, so within one process only one application
            // validates and deducts at a time, and two requests cannot both pass the balance check
            // against the same money.
            lock (lockWithdrawObject)
            {
                UserBusiness user;
                UserBank bank;
                // Validate throws on the first failed check, so nothing below runs and no record
                // is written in that case.
                Validate(input, out user, out bank);

                // The 50000 cap is checked after Validate, so password, account and balance errors
                // are reported before this one.
                if (input.Amount > 50000)
                {
                    throw new Common.BybExecptionExt("单笔金额不能超过五万元整!");
                }
                // totalBalance, onAmount and offAmount record the driver's balances as they were
                // before this deduction.
                Withdraw model = new Withdraw
                {
                    amount = input.Amount,
                    bankName = bank.bankName,
                    bankNo = bank.bankNo,
                    bankUser = bank.userName,
                    userId = user.id,
                    applyStatus = 1,
                    dealStatus = 1,
                    createTime = DateTime.Now,
                    remark = "司机实时提现",
                    totalBalance = user.totalBalance,
                    onAmount = user.onBalance,
                    offAmount = user.offBalance
                };
                // The row is inserted before the transaction begins, so an abort below does not
                // remove it; the key returned by Insert becomes the Guid used to process it.
                object obj = DbHelper.CurrentDb.Insert(model);
                DbHelper.CurrentDb.BeginTransaction();
                string message = "操作失败";
                Guid id = obj.ToString().ToGuid();
                try
                {

                    // 减去金额
                    user.totalBalance = user.totalBalance - input.Amount;
                    // Example: onBalance 30, offBalance 50, amount 40 gives onBalance -10, then
                    // offBalance 50 + (-10) = 40 and onBalance 0. When offBalance is not positive
                    // it is left unchanged and onBalance is still set to 0.
                    user.onBalance = user.onBalance - input.Amount;
                    if (user.onBalance <= 0)
                    {
                        if (user.offBalance > 0)
                        {
                            user.offBalance = user.offBalance + user.onBalance;
                        }
                        user.onBalance = 0;

                    }
                    DbHelper.CurrentDb.Save(user);
                    // Pays out immediately with apply 2 and deal 2; DoWithdrawSelf transfers only
                    // when deal matches DealStatusEnum.已处理. It runs while the balance deduction is
                    // still uncommitted in this transaction.
                    new WithdrawService().DoWithdrawSelf(id, 2, 2, string.Empty, input.Banktype);
                    message = "操作成功";
                    DbHelper.CurrentDb.CompleteTransaction();
                }
                catch (System.Exception ex)
                {
                    message = ex.Message;
                    // Rolls back the balance deduction. The Withdraw row inserted before
                    // BeginTransaction is kept.
                    DbHelper.CurrentDb.AbortTransaction();
                    // When a key was obtained, DoWithdrawSelf runs again with deal 3 to store that
                    // status and a dealTime on the kept row.
                    if (id != Guid.Empty)
                    {
                        new WithdrawService().DoWithdrawSelf(id, 2, 3, string.Empty, input.Banktype);
                    }
                    // The caller always gets a BybExecptionExt whose message is the original one
                    // prefixed with 提现失败.
                    throw new BybExecptionExt("提现失败" + ex.Message);
                }

            }

        }
        /// <summary>
        /// 用户提现申请(旧接口)
        /// </summary>
        /// <param name="input"></param>
        public void AddWithdraw(AddWithdrawInput input)
        {
            // This is the same static lock that AddWithdrawOnAnyTime uses, so the two application
            // paths never run at the same time within one process.
            lock (lockWithdrawObject)
            {
            UserBusiness user;
            UserBank bank;
            Validate(input, out user, out bank);

            try
            {

                // Because the cap check sits inside the try, its message reaches the caller
                // prefixed with 提现失败 by the catch below.
                if (input.Amount > 50000)
                {
                    throw new Common.BybExecptionExt("单笔金额不能超过五万元整!");
                }
                // The insert and the deduction share one transaction here, so a failure leaves
                // neither of them. No transfer happens in this method; the pending record waits
                // for DoWithdraw.
                DbHelper.CurrentDb.BeginTransaction();

                Withdraw model = new Withdraw
                {
                    amount = input.Amount,
                    bankName = bank.bankName,
                    bankNo = bank.bankNo,
                    bankUser = bank.userName,
                    userId = user.id,
                    applyStatus = 1,
                    dealStatus = 1,
                    createTime = DateTime.Now,
                    totalBalance = user.totalBalance,
                    onAmount = user.onBalance,
                    offAmount = user.offBalance
                };
                DbHelper.CurrentDb.Insert(model);

                // 减去金额
                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                // Uses the same split as AddWithdrawOnAnyTime: the part beyond onBalance is taken
                // from a positive offBalance, and onBalance stops at 0.
                if (user.onBalance <= 0)
                {
                    if (user.offBalance > 0)
                    {
                        user.offBalance = user.offBalance + user.onBalance;
                    }
                    user.onBalance = 0;

                }

                DbHelper.CurrentDb.Save(user);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (System.Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("提现失败" + ex.Message);
            }
            }
        }

        /// <summary>
        /// 验证提现
        /// </summary>
        /// <param name="input"></param>
        /// <param name="user"></param>
        /// <param name="bank"></param>
        private void Validate(AddWithdrawInput input, out UserBusiness user, out UserBank bank)
        {
            // In the dev configuration the daily limit is skipped.
            if (!ConfigService.IsDev)
            {
                // Counts the requests that GetDriverWithdrawCount still matches since the current
                // UTC date. With 10 already counted the check fails, so at most 10 such requests
                // pass per day; rejected ones drop out of that count.
                if (new WithdrawService().GetDriverWithdrawCount(input.UserId, DateTime.Now.ToUniversalTime().Date.ToString()) > 9)
                {
                    throw new Common.BybExecptionExt("超过每天最大的提现申请次数");
                }
            }
            // The user is loaded by input.UserId; the checks below read its fields directly.
            user = new UserBusinessService().GetById(input.UserId);

            if (user.isBlock)
            {
                throw new Common.BybExecptionExt("您的账户已冻结,暂不能提现,请联系客服");
            }
            //加密
            var password = DESEncrypt.Encrypt(input.Password, user.salt);

            // The entered password is DES-encrypted with the user's salt and compared with the
            // stored withdrawPwd. If either value is empty, the error asks the user to set a
            // password first, even when one was entered.
            if (!string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(user.withdrawPwd))
            {
                if (!user.withdrawPwd.Equals(password))
                    throw new Common.BybExecptionExt("提现密码错误");
            }
            else
            {
                throw new Common.BybExecptionExt("请先设置提现密码");
            }
            bank = new UserBank();

            // A Guid's ToString is never blank, so only Guid.Empty selects a default account.
            // Banktype 1 takes the first type 1 entry from GetWxList; any other value takes the
            // first type 2 entry from GetAliPayList. First throws InvalidOperationException when
            // there is no such entry.
            if (string.IsNullOrWhiteSpace(input.BankId.ToString()) || Guid.Empty.Equals(input.BankId))
            {
                if (input.Banktype == 1)
                {
                    var wxList = new UserBankService().GetWxList(user.id.ToString(), UserTypeEnum.司机.GetHashCode());
                    
                    bank = wxList.Where(s => s.type == 1).First();
                }
                else
                {
                    var aliplayList = new UserBankService().GetAliPayList(user.id.ToString(), UserTypeEnum.司机.GetHashCode());

                    bank = aliplayList.Where(s => s.type == 2).First();
                }
            }
            else
            {
                bank = new UserBankService().GetBank(input.BankId);
            }
            
            // A missing account and an account owned by another user both produce the same
            // message.
            if (bank == null)
            {
                throw new Common.BybExecptionExt("支付宝帐号不存在");
            }
            if (bank.userId != user.id)
            {
                throw new Common.BybExecptionExt("支付宝帐号不存在");
            }
            // The first balance check compares the amount with the stored totalBalance.
            if (user.totalBalance < input.Amount)
            {
                throw new Common.BybExecptionExt("提现金额超过余额");
            }
            // 计算
            var driverBalance = new AccountLogService().GetDriverTotalAmount(user.id.ToString());

            // The second check requires GetDriverTotalAmount minus the approved-and-transferred
            // total from GetDriverWithdrawAllAmount to cover the amount. For example, 500 minus
            // 420 leaves 80, so a request of 100 fails even when totalBalance is higher.
            var withdraw = new WithdrawService().GetDriverWithdrawAllAmount(user.id.ToString());

            if (driverBalance - withdraw < input.Amount)
            {
                throw new Common.BybExecptionExt("提现金额超过余额");
            }
        }

        private bool IsWorkDate()
        {
             

            if (DateTime.Now.TimeOfDay >= new TimeSpan(6, 0, 0) && DateTime.Now.TimeOfDay <= new TimeSpan(22, 0, 0))
                return true;

                     
            return true;
        }
        /// <summary>
        /// 查询提现
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="query"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_Withdraw> Search(int page, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // The star and end keys bound createTime inclusively and are added even when their
            // values are empty. Any other key with a non-empty value becomes a LIKE filter on the
            // column of that name.
            string sql = " SELECT * from V_Withdraw WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (query.Count > 0)
            {
                int index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                parms.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended raw, so it must carry its own ORDER BY keyword.
            sql += orderby;
            return DbHelper.CurrentDb.Page<V_Withdraw>(page, pageSize, sql, parms.ToArray());
        }
        /// <summary>
        /// 司机查询自己的提现
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Page<V_Withdraw> GetDriverWithdraw(int page, int pageSize, string userId)
        {
            // Pages one user's rows from V_Withdraw, newest first.
            string sql = "SELECT * from V_Withdraw WHERE userId=@0 ORDER BY createTime DESC";
            return DbHelper.CurrentDb.Page<V_Withdraw>(page, pageSize, sql, userId);
        }
        /// <summary>
        /// 查询用户所有提现成功的金额
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public decimal GetDriverWithdrawAllAmount(string userId)
        {

            // Sums only rows that are both approved and transferred; Validate subtracts this
            // figure from the account-log total.
            string sql = "SELECT sum(amount) from Withdraw WHERE userId=@0 and applystatus=2 and dealstatus=2";


            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userId);
        }

        /// <summary>
        /// 判断该用户是否存在提现申请
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public V_Withdraw GetDriverWithdraw(string userId, string date)
        {
            var sql = new StringBuilder();
            // Matches pending rows created since the date, and approved rows with dealTime since
            // the date, whether transferred or not. Rejected and failed rows are never matched.
            sql.Append("SELECT * FROM  V_Withdraw WHERE userId=@0 AND");
            sql.Append("((applyStatus=1 AND dealStatus=1 AND createTime>=@1)");
            sql.Append(" OR (applyStatus=2 AND dealStatus=2 AND dealTime>=@1)");
            sql.Append(" OR (applyStatus =2 AND dealStatus=1 AND dealTime>=@1))");

            // FirstOrDefault returns the first matching row, or the type's default when none
            // match.
            return DbHelper.CurrentDb.FirstOrDefault<V_Withdraw>(sql.ToString(), userId, date);
        }
        /// <summary>
        /// 判断该用户今天已提现申请次数
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public int GetDriverWithdrawCount(string userId, string date)
        {
            var sql = new StringBuilder();
            sql.Append("SELECT count(1) FROM  V_Withdraw WHERE userId=@0 AND");
            sql.Append("((applyStatus=1 AND dealStatus=1 AND createTime>=@1)");
            sql.Append(" OR (applyStatus=2 AND dealStatus=2 AND dealTime>=@1)");
            sql.Append(" OR (applyStatus =2 AND dealStatus=1 AND dealTime>=@1))");
            // Uses the same three-way filter as GetDriverWithdraw; Validate's daily limit depends
            // on this count.
            var count = DbHelper.CurrentDb.ExecuteScalar<int>(sql.ToString(), userId, date);
            return count;
        }
        /// <summary>
        /// 判断/查询该用户是否存在提现申请
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public V_Withdraw GetWorkerWithdraw(string userId, string date)
        {
            var sql = new StringBuilder();
            // Joins Withdraw to UserWorker on userId to fill name and tel in V_Withdraw, then
            // applies the same three-way status filter on the t1 columns.
            sql.Append("SELECT  t1.id, t1.userId, t1.amount, t1.bankName, t1.bankNo, t1.bankUser, t1.createTime, t1.dealTime, t1.applyStatus, t1.dealStatus, t1.remark, t1.totalBalance, t1.onAmount, t1.offAmount, t2.name, t2.tel FROM         dbo.Withdraw AS t1 INNER JOIN dbo.[UserWorker] AS t2 ON t1.userId = t2.id where t1.userId=@0 and ");
            sql.Append("((t1.applyStatus=1 AND t1.dealStatus=1 AND t1.createTime>=@1)");
            sql.Append(" OR (t1.applyStatus=2 AND t1.dealStatus=2 AND t1.dealTime>=@1)");
            sql.Append("  OR (t1.applyStatus =2 AND t1.dealStatus=1 AND t1.dealTime>=@1))");

            return DbHelper.CurrentDb.FirstOrDefault<V_Withdraw>(sql.ToString(), userId, date);
        }
        /// <summary>
        /// 按照提现状态查询提现总金额
        /// </summary>
        /// <param name="query"></param>
        /// <param name="type">1为审核通过+成功另外状态的;2为除去审核通过+超过中的状态</param>
        /// <returns></returns>
        public decimal GetWithdrawByType(Dictionary<string, string> query, int type)
        {
            string sql = " SELECT SUM(amount) from V_Withdraw WHERE 1=1 ";
            // Type 1 keeps approved-and-transferred rows. Type 2 needs both statuses to differ
            // from 2, so a row with apply 2 and deal 1 is in neither total. Any other type adds no
            // status filter.
            switch (type)
            {
                case 1:
                    sql += " AND (applyStatus =2 AND dealStatus =2) ";
                    break;
                case 2:
                    sql += " AND (applyStatus !=2 AND dealStatus !=2) ";
                    break;
            }
            List<object> parms = new List<object>();
            if (query.Count > 0)
            {
                int index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        // The name filter is added even for an empty value; LIKE '%'+''+'%' then
                        // matches every non-null name.
                        case "name":
                            sql += string.Format(" AND name like '%'+@{0}+'%'", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                parms.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // Returns the SUM as a decimal, with parameters bound in the order their placeholders
            // were added.
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
        }

        /// <summary>
        /// 处理司机的提现申请 按随时提规则
        /// </summary>
        /// <param name="id"></param>
        /// <param name="apply"></param>
        /// <param name="deal"></param>
        /// <param name="c"></param>
        /// <param name="bankType"></param>
        public void DoWithdrawSelf(Guid id, int apply, int deal,string c, int bankType =2)
        {
            bool transferred = false;
            try
            {
                // AddWithdrawOnAnyTime calls in while holding lockWithdrawObject, so that path
                // always takes lockWithdrawObject first and _lockobjOnAnyTime second.
                lock (_lockobjOnAnyTime)
                {
                    var model = this.FirstOrDefault("where id=@0", id);
                    if (model == null)
                    {
                        throw new Common.BybExecptionExt("请确认是否司机提现信息");
                    }
                    // A record that is already approved and processed is refused, so a repeated
                    // call cannot pay it twice.
                    if (model.dealStatus == (int)DealStatusEnum.已处理 && model.applyStatus == (int)ApplyStatusEnum.审核通过)
                    {
                        throw new Common.BybExecptionExt("已经处理了该笔司机的提现申请");
                    }

                    // 验证是否存在司机
                    var userWorker = new UserBusinessService().GetById(model.userId.ToString());
                    if (userWorker == null)
                    {
                        throw new Common.BybExecptionExt("该司机不存在");
                    }
                    // The record and user checks above run before the transaction is opened.
                    DbHelper.CurrentDb.BeginTransaction();
                    // In the dev configuration the payout amount becomes 0.1, or 1 for a WeChat
                    // account. The changed amount is also what Save(model) stores at the end.
                    if (ConfigService.IsDev)
                    {
                        model.amount = 0.1m;
                        if (model.bankName == "微信")
                        {
                            model.amount = 1;
                        }
                    }
                    // Only DealStatusEnum.已处理 triggers the account log, the transfer and the
                    // notice. Any other deal value just stores the statuses.
                    if (deal == (int)DealStatusEnum.已处理)
                    {
                        //第一步先生产账户记录
                        AccountLog accountLog1 = new AccountLog();
                        // The log copies the user's current onAmount, offAmount and totalBalance
                        // as they stand at payout time.
                        accountLog1.amount = model.amount;
                        accountLog1.brokerage = 0; //佣金
                        accountLog1.createTime = DateTime.Now;
                        accountLog1.fromName = "自己";
                        // fromUser is the bank name followed by the account number as returned by
                        // Utils.ReplaceToNewChar.
                        accountLog1.fromUser = model.bankName + Utils.ReplaceToNewChar(model.bankNo);
                        accountLog1.giveby = 2;
                        accountLog1.offAmount = userWorker.offAmount;
                        accountLog1.onAmount = userWorker.onAmount;
                        accountLog1.totalBalance = userWorker.totalBalance;
                        accountLog1.type = (int)AccountLogEnum.提现;
                        accountLog1.userId = userWorker.id;
                        accountLog1.parentId = userWorker.id;
                        accountLog1.parentName = userWorker.name;
                        accountLog1.userType = (int)UserTypeEnum.司机;
                        // The log is saved before the transfer, so a failed transfer rolls it back
                        // along with everything else.
                        DbHelper.CurrentDb.Save(accountLog1);
                        TodoExecuteOnAnyTime(accountLog1, model);
                        transferred = true;
                        // The notice is sent after the transfer. If it throws, the catch takes the
                        // transferred branch and commits.
                        new MessageService().AddMsg(new AddMsgInput
                        {
                            Content = "您的提现款项已到" + model.bankName + "账户，请注意查收.",
                            Title = "您的提现已通过",
                            MessageType = MessageType.提现通知,
                            UserId = userWorker.id,
                            MsgGetType = MsgGetType.公信宝信鸽,
                            SendType = MsgSendType.司机,
                            OrderNo = "1"
                        }, "");
                    }

                    // The statuses and dealTime are written last, after any payout has succeeded.
                    model.applyStatus = apply;
                    model.dealStatus = deal;
                    model.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(model);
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
                    WxPayAPI.Log.Error(this.GetType().ToString(), "提现转账后异常：" + ex.Message);
                    DbHelper.CurrentDb.Execute("update [Withdraw] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
                    DbHelper.CurrentDb.CompleteTransaction();
                    return;
                }
                // When no money went out, everything since BeginTransaction is rolled back and the
                // exception is rethrown. In AddWithdrawOnAnyTime this leads to the deal 3 call.
                DbHelper.CurrentDb.AbortTransaction();
                throw ex;
            }
        }
        /// <summary>
        /// 执行转账
        /// </summary>
        /// <param name="accountLog"></param>
        /// <param name="model"></param>
        private void TodoExecuteOnAnyTime(AccountLog accountLog, Withdraw model)
        {
            // Chooses the payment service by the literal bankName. Any other name makes no
            // transfer and throws nothing, so the caller still treats it as transferred.
            switch (model.bankName)
            {
                case "支付宝":
                    // Sends accountLog.amount, which is the dev amount when ConfigService.IsDev is
                    // set, to the stored account and name. An error response throws with its
                    // SubMsg.
                    AlipayFundTransUniTransferResponse response = AliAppApiPlay.Transfer(model.bankNo, model.bankUser, accountLog.amount, "搬运帮", "转账到司机");
                    if (response.IsError)
                    {
                        throw new BybExecptionExt(response.SubMsg);
                    }
                    // The Alipay OutBizNo is saved right away as outTransNo, separately from the
                    // final status save in the caller.
                    model.outTransNo = response?.OutBizNo;
                    Save(model);
                    break;
                case "微信":
                    // The order number is "tixian" plus Utils.GetOrderNumber(). The transfer uses
                    // the driver app's appid, merchant id, secret and certificate path from
                    // ConfigService.
                    SortedDictionary<string, object> dicResult = WxAppApiPay.Transfer("tixian" + Utils.GetOrderNumber(), accountLog.amount, model.bankNo, model.bankUser, "搬运帮司机提现", ConfigService.SPBILL_CREATE_IP, ConfigService.DriverWxPay_APPID, ConfigService.DriverWxPay_MchId, ConfigService.DriverWxPay_AppSecret, ConfigService.WxDriverCertPath);
                    // Any result_code other than SUCCESS throws with err_code_des. A missing key
                    // in the SortedDictionary throws KeyNotFoundException.
                    if (dicResult["result_code"].ToString() != "SUCCESS")
                        throw new Common.BybExecptionExt(dicResult["err_code_des"].ToString());
                    // The WeChat payment_no is stored as outTransNo and saved immediately.
                    model.outTransNo = dicResult["payment_no"].ToString();
                    Save(model);
                    break;
            }
        }
        /// <summary>
        /// 处理司机的提现申请
        /// </summary>
        /// <param name="id"></param>
        /// <param name="apply"></param>
        /// <param name="deal"></param>
        /// <param name="c"></param>
        public void DoWithdraw(Guid id, int apply, int deal,string c)
        {
            bool transferred = false;
            try
            {
                // The processing path for pending records from AddWithdraw uses its own lock,
                // separate from DoWithdrawSelf's, so calls to the two methods can run
                // concurrently.
                lock (_lockobj)
                {
                    var model = this.FirstOrDefault("where id=@0", id);
                    if (model == null)
                    {
                        throw new Common.BybExecptionExt("请确认是否司机提现信息");
                    }
                    // Refuses records that are approved and processed, rejected, or marked with a
                    // 转账失败原因: remark, which this method writes on a failed transfer. Each record
                    // is therefore settled only once.
                    if ((model.dealStatus == (int)DealStatusEnum.已处理 && model.applyStatus == (int)ApplyStatusEnum.审核通过)
                        || model.applyStatus == (int)ApplyStatusEnum.拒绝
                        || (model.remark != null && model.remark.StartsWith("转账失败原因:")))
                    {
                        throw new Common.BybExecptionExt("已经处理了该笔司机的提现申请");
                    }

                    // 验证是否存在司机
                    var userWorker = new UserBusinessService().GetById(model.userId.ToString());
                    if (userWorker == null)
                    {
                        throw new Common.BybExecptionExt("该司机不存在");
                    }
                    DbHelper.CurrentDb.BeginTransaction();
                    // In the dev configuration the amount becomes 0.1 for every account type.
                    if (ConfigService.IsDev)
                    {
                        model.amount = 0.1m;
                    }
                    //计数2结算
                    decimal userTotalDriverAmout = userWorker.totalBalance;
                    List<Withdraw> listWithdraw = this.Fetch("where userId=@0", model.userId.ToString());
                    decimal userTotalWithdrawAmount = listWithdraw != null ? listWithdraw.Sum(w => w.amount) : 0m;
                    decimal driverTotalWithdrawAmount = new AccountLogService().GetWithdrawnAmount(model.userId.ToString());
                    // The log's withdrawn figure must equal totalBalance plus the sum of all of
                    // the user's Withdraw amounts, whatever their status. For example, balance 200
                    // plus withdrawals 300 passes against 500 but fails against 499.
                    if (driverTotalWithdrawAmount.CompareTo(userTotalDriverAmout + userTotalWithdrawAmount) != 0)
                    {
                        throw new Common.BybExecptionExt("司机提现金额不匹配，不能提现");
                    }
                    //提现申请处理日志记录
                    #region 提现申请处理日志记录
                    try
                    {
                        //查询用户是否存在
                        string userName = ManagerUtils.GetCurrentUser().real_name;
                        // The manager is found by the current user's real_name. Any exception in
                        // this logging block is swallowed, so it never stops processing.
                        if (!String.IsNullOrEmpty(userName))
                        {
                            var manage = AppService.ManagerService.GetModel(userName);
                            if (manage != null && userWorker != null)
                            {
                                StringBuilder content = new StringBuilder();
                                content.AppendFormat("用户:{0} 将司机 {1} 的申请提现信息：\r\n", manage.user_name, userWorker.name + "_" + userWorker.tel);
                                // The reject label from GetApplyName and the failed label from
                                // GetDealName have c appended directly, giving for example 拒绝
                                // followed by the reason text.
                                content.AppendFormat("审核状态改为:{0} ,处理状态修改为: {1}", apply == (int)ApplyStatusEnum.拒绝 ? GetApplyName(apply.ToString()) + c : GetApplyName(apply.ToString()), deal == (int)DealStatusEnum.转账失败 ? GetDealName(deal.ToString()) + c : GetDealName(deal.ToString()));
                                AppService.ManagerLogService.Add(manage.id, manage.user_name, Common.DTEnums.ActionEnum.Edit.ToString(), content.ToString(), null);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    #endregion
                    if (deal == (int)DealStatusEnum.已处理)
                    {
                        //第一步先生产账户记录
                        AccountLog accountLog = new AccountLog();
                        accountLog.amount = model.amount;
                        accountLog.brokerage = 0; //佣金
                        accountLog.createTime = DateTime.Now;
                        accountLog.fromName = "自己";
                        accountLog.fromUser = model.bankName + Utils.ReplaceToNewChar(model.bankNo);
                        accountLog.giveby = 2;
                        accountLog.offAmount = userWorker.offAmount;
                        accountLog.onAmount = userWorker.onAmount;
                        accountLog.totalBalance = userWorker.totalBalance;
                        accountLog.type = (int)AccountLogEnum.提现;
                        accountLog.userId = userWorker.id;
                        accountLog.parentId = userWorker.id;
                        accountLog.parentName = userWorker.name;
                        accountLog.userType = (int)UserTypeEnum.司机;
                        DbHelper.CurrentDb.Save(accountLog);
                        TodoExecute(accountLog, model);
                        transferred = true;
                        // The notice and Aliyu.SendMsg run in their own swallowing try, so a
                        // failure in them after payment never reaches the outer catch.
                        try
                        {
                        new MessageService().AddMsg(new AddMsgInput
                        {
                            Content = "您的提现款项已到支付宝账户，请注意查收.",
                            Title = "您的提现已通过",
                            MessageType = MessageType.提现通知,
                            UserId = userWorker.id,
                            MsgGetType = MsgGetType.公信宝信鸽,
                            SendType = MsgSendType.司机,
                            OrderNo = "1"
                        }, "");
                        //发短信给司机
                        Aliyu.SendMsg(userWorker.tel.ToString(), userWorker.name, model.amount.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // A rejection refunds here unless it also carries a failed transfer with a
                    // reason. In that case only the branch below refunds, so apply 拒绝 with deal
                    // 转账失败 and a non-empty c refunds once.
                    if (apply == (int)ApplyStatusEnum.拒绝 && (deal != (int)DealStatusEnum.转账失败 || String.IsNullOrEmpty(c)))
                    {
                        //退款
                        userWorker.totalBalance += model.amount;
                        // The refund adds the full amount to onBalance, regardless of how the
                        // deduction was split.
                        userWorker.onBalance += model.amount;
                        new MessageService().AddMsg(new AddMsgInput
                        {
                            Content = "您的提现已拒绝，拒绝理由为："+c,
                            Title = "您的提现已拒绝",
                            MessageType = MessageType.提现通知,
                            UserId = userWorker.id,
                            MsgGetType = MsgGetType.公信宝信鸽,
                            SendType = MsgSendType.司机,
                            OrderNo = "1"
                        }, "");
                        DbHelper.CurrentDb.Save(userWorker);

                    }
                    // A failed transfer counts only with a non-empty reason c. This branch writes
                    // the remark that later blocks reprocessing, refunds the amount, and stores
                    // deal as 账户不存在 instead of 转账失败.
                    if (deal == (int)DealStatusEnum.转账失败 && !String.IsNullOrEmpty(c))
                    {
                        model.remark = "转账失败原因:" + c;
                        userWorker.totalBalance += model.amount;
                        userWorker.onBalance += model.amount;
                        new MessageService().AddMsg(new AddMsgInput
                        {
                            Content = "您的提现转账失败，失败原因为：" + c,
                            Title = "您的提现转账失败",
                            MessageType = MessageType.提现通知,
                            UserId = userWorker.id,
                            MsgGetType = MsgGetType.公信宝信鸽,
                            SendType = MsgSendType.司机,
                            OrderNo = "1"
                        }, "");
                        DbHelper.CurrentDb.Save(userWorker);
                        deal = (int)DealStatusEnum.账户不存在;
                    }
                    model.applyStatus = apply;
                    model.dealStatus = deal;
                    model.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(model);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
            }
            catch (Exception ex)
            {
                // Both branches rethrow, unlike DoWithdrawSelf, which returns silently after a
                // payout.
                if (transferred)
                {
                    // The money has gone out: what was saved stays and the withdrawal is marked
                    // done, so processing it again does not pay a second time.
                    DbHelper.CurrentDb.Execute("update [Withdraw] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
                else
                {
                    DbHelper.CurrentDb.AbortTransaction();
                }
                throw ex;
            }


        }
        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="accountLog"></param>
        /// <param name="model"></param>
        private void TodoExecute(AccountLog accountLog, Withdraw model)
        {
            switch (model.bankName)
            {
            

                case "支付宝":
                    AlipayFundTransUniTransferResponse response = AliAppApiPlay.Transfer(model.bankNo, model.bankUser, accountLog.amount, "搬运帮", "转账到用户");
                    if (response.IsError)
                    {
                        throw new BybExecptionExt(response.SubMsg);
                    }
                    // outTransNo is saved at once, before the caller stores the final statuses.
                    model.outTransNo = response?.OutBizNo;
                    Save(model);
                    break;

                case "微信":
                    SortedDictionary<string, object> dicResult = WxAppApiPay.Transfer("tixian" + Utils.GetOrderNumber(), accountLog.amount, model.bankNo, model.bankUser, "搬运帮司机提现", ConfigService.SPBILL_CREATE_IP, ConfigService.DriverWxPay_APPID, ConfigService.DriverWxPay_MchId, ConfigService.DriverWxPay_AppSecret, ConfigService.WxDriverCertPath);
                    if (dicResult["result_code"].ToString() != "SUCCESS")
                        throw new Common.BybExecptionExt(dicResult["err_code_des"].ToString());
                    // payment_no is read only after result_code is SUCCESS; a missing key throws
                    // KeyNotFoundException.
                    model.outTransNo = dicResult["payment_no"].ToString();
                    Save(model);
                    break;
            }
        }
        /// <summary>
        /// 处理获得处理名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetApplyName(string type)
        {
            string typeStr = string.Empty;
            // "3" maps to 拒绝 and "2" to 同意. Every other value, including "1" and null, falls to
            // 待审核.
            switch (type)
            {
                case "3":
                    typeStr = "拒绝";
                    break;
                case "2":
                    typeStr = "同意";
                    break;
                default:
                    typeStr = "待审核";
                    break;

            }
            return typeStr;
        }
        /// <summary>
        /// 获得处理状态名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetDealName(string type)
        {
            string typeStr = string.Empty;
            // "1" and any unknown value both map to 未转账.
            switch (type)
            {
                case "1":
                    typeStr = "未转账";
                    break;
                case "2":
                    typeStr = "已转账";
                    break;
                case "3":
                    typeStr = "转账失败";
                    break;
                default:
                    typeStr = "未转账";
                    break;
            }
            return typeStr;
        }

        #region 变量区
        /// <summary>
        /// Static, so AddWithdraw and AddWithdrawOnAnyTime share it across every WithdrawService
        /// instance in the process.
        /// </summary>
        private static object lockWithdrawObject = new object();
        /// <summary>
        /// Serializes DoWithdraw calls within one process.
        /// </summary>
        static object _lockobj = new object();
        /// <summary>
        /// Serializes DoWithdrawSelf calls within one process, including the ones made from
        /// AddWithdrawOnAnyTime.
        /// </summary>
        static object _lockobjOnAnyTime = new object();
        #endregion
    }
}

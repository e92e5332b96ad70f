using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Common;
using Garletix.Repository;
using WxPayAPI;
using Garletix.Common.AliPay.app;
using Aop.Api.Response;

namespace Garletix.Content.Service
{
    public class PartnerWithdrawInviterService : ServiceBase<PartnerWithdrawInviter>
    {
        /// <summary>
        /// Static, so separate `new PartnerWithdrawInviterService()` instances still take one lock.
        /// C# locks are re-entrant on the same thread, so AddWithdrawShiShi can call DoWithdrawSelf
        /// while holding it without deadlocking.
        /// </summary>
        private static object _lockobj = new object();

        #region 基础方法

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(PartnerWithdrawInviter model)
        {
            Insert(model);
        }


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        public void Modify(PartnerWithdrawInviter model)
        {
            Update(model);
        }

        /// <summary>
        /// 修改部份字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = "update [PartnerWithdrawInviter] set {0}";
            var n = Execute(string.Format(sql, strWhere));
            return n > 0;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <returns></returns>
        public bool Remove(string id)
        {
            try
            {
                // Any exception from Delete becomes false. The affected-row count is not checked,
                // so an id that matches no row still returns true.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<PartnerWithdrawInviter> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starts with an always-true predicate so each later filter can begin with AND.
            var sql = " WHERE 1=1 ";
            var args = new List<object>();
            // conditions must not be null, because Count is read without a check.
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, string> condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        default:
                            // An entry is used only when its value is non-empty and its key passes
                            // IsSafeColumn. The key goes into the SQL as text and the value is
                            // bound as a parameter.
                            if (!string.IsNullOrEmpty(condition.Value) && IsSafeColumn(condition.Key))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, i);
                                // i advances only when a condition is added, so placeholders @0,
                                // @1… stay aligned with args. For example, {name:"li", tel:""}
                                // gives " WHERE 1=1  AND name like '%'+@0+'%' " with args ["li"],
                                // and tel is skipped.
                                i++;
                                args.Add(condition.Value);
                            }
                            break;
                    }

                }
            }

            // orderby is appended as is, so the caller supplies the whole clause including ORDER
            // BY, or an empty string for no ordering.
            sql += orderby;
            return DbHelper.CurrentDb.Page<PartnerWithdrawInviter>(pageIndex, pageSize, sql, args.ToArray());
        }

        /// <summary>
        /// 查询指定数据
        /// </summary>
        /// <param name="count">查询前几条</param>
        /// <param name="where">查询条件(不带where)</param>
        /// <param name="orderBy">排序(不带order by)</param>
        /// <returns></returns>
        public List<PartnerWithdrawInviter> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // count, where and orderBy are formatted straight into the statement as text. Only
            // empty values fall back to " 1=1 " and newest-id-first.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var sql = string.Format("select top {0} * from [PartnerWithdrawInviter] where {1} order by {2}", count, where, orderBy);
            return Query<PartnerWithdrawInviter>(sql).ToList();
        }


        #endregion

        #region 小时工提现
        /// <summary>
        /// 微信小程序提现
        /// </summary>
        /// <param name="input"></param>
        /// <param name="wxminiopenid"></param>
        public void AddWxWithdraw(AddWithdrawInput input, string wxminiopenid)
        {
            lock (_lockobj)
            {
            // The user's lock state, openid, balance and earnings are all checked before any
            // record is written. The first failed check throws a BybExecptionExt with a
            // user-facing message.
            var user = new UserInviterService().GetById(input.UserId);
            user = new UserInviterService().GetById(input.UserId);
            if (user.isLock)
            {
                throw new BybExecptionExt("您的账户已冻结,暂不能提现,请联系客服");
            }

            if (string.IsNullOrEmpty(wxminiopenid))
            {
                throw new BybExecptionExt("微信小程序支付id不存在");
            }
            if (user.totalBalance < input.Amount)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }

            // Second balance check: total partner earnings minus the sum already paid
            // (GetPartnerWithdrawInviter) must cover the request. In development mode
            // (ConfigService.IsDev) this check is skipped.
            var partnerordersryamount=new PartnerOrderInviterService().GetPartnerTotalAmount(user.id.ToString());
            var oldamount = GetPartnerWithdrawInviter(user.id.ToString());

            if (partnerordersryamount - oldamount < input.Amount && !ConfigService.IsDev)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }
            PartnerWithdrawInviter ww = new PartnerWithdrawInviter();
            // In development mode the record and the transfer use 0.3, while the balance below is
            // still debited by input.Amount.
            ww.amount = ConfigService.IsDev ? 0.3m : input.Amount;
            ww.bankName = "微信小程序";
            ww.bankNo = wxminiopenid;
            ww.bankUser = user.bankName;
            ww.userId = user.id;
            ww.applyStatus = 1;
            ww.dealStatus = 1;
            ww.createTime = DateTime.Now;
            ww.remark = "小程序合伙人实时提现";
            ww.totalBalance = user.totalBalance;
            ww.onAmount = user.onBalance;
            ww.offAmount = 0;
            // The record is inserted before BeginTransaction, so it persists even when the
            // transaction is aborted. That is what lets the catch block mark it failed.
            object obj = DbHelper.CurrentDb.Insert(ww);

            DbHelper.CurrentDb.BeginTransaction();
            string result = "操作失败";
            // The key returned by Insert is turned into the Guid used to re-read and update this
            // record.
            Guid id = obj.ToString().ToGuid();
            try
            {
                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                // onBalance is clamped at zero, while totalBalance is debited without a floor.
                if (user.onBalance <= 0)
                {
                    user.onBalance = 0;
                }

                DbHelper.CurrentDb.Save(user);
                //立即转账
                var ll = FirstOrDefault("where id=@0", id);
                if (ll == null)
                {
                    throw new BybExecptionExt("请确认是否合伙人提现信息");
                }
                if (ll.dealStatus == 2 && ll.applyStatus == 2)
                {
                    throw new BybExecptionExt("已经处理了该笔合伙人的提现申请");
                }
                // Transfers ww.amount to the openid kept in bankNo, using a fresh order number
                // prefixed with "partneract" and the mini-program pay settings.
                var obb = WxPayAPI.WxAppApiPay.Transfer("partneract" + Utils.GetOrderNumber(), ww.amount, ww.bankNo,
                 user.name, "搬运帮小程序活动提现", ConfigService.SPBILL_CREATE_IP, ConfigService.ShipperMiniProgramWxPay_APPID,
                 ConfigService.ShipperMiniProgramWxPay_MchId, ConfigService.ShipperMiniProgramWxPay_AppSecret, ConfigService.WxMiniCertPath);
                //返回为失败了
                if (obb["result_code"].ToString() != "SUCCESS")
                {
                    throw new BybExecptionExt(obb["err_code_des"].ToString());
                }
                //提现成功后的外部交易流水号
                string partner_trade_no = obb["payment_no"].ToString();
                ll.applyStatus = 2;
                ll.dealStatus = 2;
                ll.outTransNo = partner_trade_no;
                ll.dealTime = DateTime.Now;
                DbHelper.CurrentDb.Save(ll);

                result = "操作成功";

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                result = ex.Message;
                // Aborting undoes the user save. The record then stays as applyStatus 1 and
                // dealStatus 3 (failed), written outside the transaction.
                DbHelper.CurrentDb.AbortTransaction();
                if (id != Guid.Empty)
                {
                    var ll = FirstOrDefault("where id=@0", id);
                    ll.applyStatus = 1;
                    ll.dealStatus = 3;
                    ll.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(ll);
                }

                // The original message is wrapped with a "提现失败" prefix so callers see one
                // exception type.
                throw new BybExecptionExt("提现失败" + ex.Message);
            }
            }
        }
        #endregion
        #region 合伙人提现

        /// <summary>
        /// 合伙人实时提现
        /// </summary>
        /// <param name="input"></param>
        public void AddWithdrawShiShi(AddWithdrawInput input)
        {
            lock (_lockobj)
            {
            var user = new UserInviterService().GetById(input.UserId);
            UserBank userBank;
            //检测
            Validate(input, out user, out userBank);

            PartnerWithdrawInviter ww = new PartnerWithdrawInviter();
            ww.amount = input.Amount;
            ww.bankName = "支付宝";
            ww.bankNo = user.bankNo;
            ww.bankUser = user.bankName;
            ww.userId = user.id;
            ww.applyStatus = 1;
            ww.dealStatus = 1;
            ww.createTime = DateTime.Now;
            ww.remark = "实时提现";
            ww.totalBalance = user.totalBalance;
            ww.onAmount = user.onBalance;
            ww.offAmount = 0;
            // Inserted outside the transaction, as in AddWxWithdraw, so a failed payout leaves the
            // record for the catch block to mark.
            object obj = DbHelper.CurrentDb.Insert(ww);

            DbHelper.CurrentDb.BeginTransaction();
            string result = "操作失败";
            Guid id = obj.ToString().ToGuid();
            try
            {
                // Balance is debited before the transfer. If the transfer throws, the abort in the
                // catch block restores it.
                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                if (user.onBalance <= 0)
                {
                    user.onBalance = 0;
                }


                DbHelper.CurrentDb.Save(user);
                //立即转账
                new PartnerWithdrawInviterService().DoWithdrawSelf(id, 2, 2, string.Empty);

                result = "操作成功";

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                result = ex.Message;
                DbHelper.CurrentDb.AbortTransaction();
                if (id != Guid.Empty)
                {
                    // Calling with deal 3 skips the transfer branch and only stamps the record as
                    // approved but failed (2/3).
                    new PartnerWithdrawInviterService().DoWithdrawSelf(id, 2, 3, string.Empty);
                }

                throw new BybExecptionExt("提现失败" + ex.Message);
            }


            }
        }

        /// <summary>
        /// 提现申请
        /// </summary>
        /// <param name="input"></param>
        public void AddWithdraw(AddWithdrawInput input)
        {
            lock (_lockobj)
            {
            var user = new UserInviterService().GetById(input.UserId);

            try
            {
                // Only records an application (1/1) and debits the balance in one transaction. The
                // transfer happens later, when DoWithdraw processes the record.
                DbHelper.CurrentDb.BeginTransaction();


                PartnerWithdrawInviter ww = new PartnerWithdrawInviter();
                ww.amount = input.Amount;
                ww.bankName = "支付宝";
                ww.bankNo = user.bankNo;
                ww.bankUser = user.bankName;
                ww.userId = user.id;
                ww.applyStatus = 1;
                ww.dealStatus = 1;
                ww.createTime = DateTime.Now;
                ww.totalBalance = user.totalBalance;
                ww.onAmount = user.onBalance;
                DbHelper.CurrentDb.Insert(ww);

                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                // Same clamp as the other flows: onBalance floors at zero, totalBalance does not.
                if (user.onBalance <= 0)
                {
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
        /// 验证数据
        /// </summary>
        /// <param name="input"></param>
        private void Validate(AddWithdrawInput input, out UserInviter user, out UserBank bank)
        {
            // Both out values are assigned on every path that returns normally. bank is always a
            // new empty UserBank.
            user = new UserInviterService().GetById(input.UserId);

            if (user.isLock)
            {
                throw new BybExecptionExt("您的账户已冻结,暂不能提现,请联系客服");
            }

            bank = new UserBank();

            if (string.IsNullOrEmpty(user.bankNo) || string.IsNullOrEmpty(user.bankName))
            {
                throw new BybExecptionExt("支付宝帐号不存在");
            }
            if (user.totalBalance < input.Amount)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }

            // Compares the request against the partner's total earnings from
            // PartnerOrderInviterService, minus everything already paid out (2/2), plus a fixed 6.
            var ssyAmount = new PartnerOrderInviterService().GetPartnerTotalAmount(user.id.ToString());
            var oldAmount = GetPartnerWithdrawInviter(user.id.ToString());

            if (ssyAmount + 6 - oldAmount < input.Amount)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }

        }

        /// <summary>
        /// 是否在工作时间内
        /// </summary>
        /// <returns></returns>
        private bool IsWorkDate()
        {
            var start = new TimeSpan(6, 0, 0);
            var end = new TimeSpan(22, 0, 0);
            var now = DateTime.Now.TimeOfDay;
            if (start <= now && now <= end)
            {
                return true;
            }
            return true;
        }
        #endregion


        /// <summary>
        /// 搜索提现列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="query"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_Withdraw> Search(int page, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // Builds its filter the same way as Page, but against the V_Withdraw view with two
            // date keys.
            var sql = " SELECT * from V_Withdraw WHERE 1=1 ";
            var args = new List<object>();
            if (query.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, string> condition in query)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "star":
                            // "star" and "end" become an inclusive createTime range. Their values
                            // are added even when empty and are not checked by IsSafeColumn. For
                            // example, {star:"2020-1-1", end:"2020-2-1"} gives createTime>=@0 AND
                            // createTime<=@1.
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(condition.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(condition.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value) && IsSafeColumn(condition.Key))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, i);
                                i++;
                                args.Add(condition.Value);
                            }
                            break;
                    }

                }
            }

            // Appended as is, as in Page, so the caller passes the full ORDER BY clause.
            sql += orderby;
            return DbHelper.CurrentDb.Page<V_Withdraw>(page, pageSize, sql, args.ToArray());
        }

        /// <summary>
        /// 某司机历史提现
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Page<V_Withdraw> GetDriverWithdraw(int page, int pageSize, string userId)
        {
            // userId is bound as a parameter, and rows come newest first by createTime.
            var sql = "SELECT * from V_Withdraw WHERE userId=@0 ORDER BY createTime DESC";
            return DbHelper.CurrentDb.Page<V_Withdraw>(page, pageSize, sql, userId);
        }

        /// <summary>
        /// 合伙人历史提现
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Page<PartnerWithdrawInviter> GetPartnerWithdrawInviter(int page, int pageSize, string userId)
        {
            // Only rows with dealStatus 2 (transferred) are listed, whatever their applyStatus.
            var sql = "SELECT * from PartnerWithdrawInviter WHERE userId=@0 and dealStatus=2 ORDER BY createTime DESC";
            return DbHelper.CurrentDb.Page<PartnerWithdrawInviter>(page, pageSize, sql, userId);
        }

        public decimal PartnerWithdrawInviterAmount(string workerId)
        {
            // Sums the amounts with dealstatus 2 for one user. Unlike
            // GetPartnerWithdrawInviter(string), it does not require applystatus 2.
            var sql = "SELECT sum(amount) FROM dbo.[PartnerWithdrawInviter] where dealstatus=2 and userid=@0";
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, workerId);
        }

        public List<PartnerWithdrawInviter> GetPartnerWithdrawInviterList()
        {
            // The 20 newest records across all users, with no filter.
            var sql = "SELECT top 20 * from PartnerWithdrawInviter  ORDER BY createTime DESC";
            return Query<PartnerWithdrawInviter>(sql).ToList();
        }

        /// <summary>
        /// 获取当日是否提现
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public V_Withdraw GetDriverWithdraw(string userId, string date)
        {
            var sb = new StringBuilder();

            // Returns the first row for the user with a request pending since @1, or one approved
            // and dealt with since @1, whether transferred or not. A null result means no such
            // withdrawal since that date.
            sb.Append("SELECT * FROM  V_Withdraw WHERE userId=@0 AND");
            sb.Append("((applyStatus=1 AND dealStatus=1 AND createTime>=@1)");
            sb.Append(" OR (applyStatus=2 AND dealStatus=2 AND dealTime>=@1)");
            sb.Append(" OR (applyStatus =2 AND dealStatus=1 AND dealTime>=@1))");

            return DbHelper.CurrentDb.FirstOrDefault<V_Withdraw>(sb.ToString(), userId, date);
        }

        /// <summary>
        /// 获取当日是否提现
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public V_Withdraw GetWorkerWithdraw(string userId, string date)
        {
            var sb = new StringBuilder();
            // Same three status rules as the V_Withdraw version. Here they run on the Withdraw
            // table joined to UserWorker, so the name and tel columns come from the worker record.
            sb.Append("SELECT  t1.id, t1.userId, t1.amount, t1.bankName, t1.bankNo, t1.bankUser, t1.createTime, t1.dealTime, t1.applyStatus, t1.dealStatus, t1.remark, t1.totalBalance, t1.onAmount, t1.offAmount, t2.name, t2.tel FROM         dbo.Withdraw AS t1 INNER JOIN dbo.[UserWorker] AS t2 ON t1.userId = t2.id where t1.userId=@0 and ");
            sb.Append("((t1.applyStatus=1 AND t1.dealStatus=1 AND t1.createTime>=@1)");
            sb.Append(" OR (t1.applyStatus=2 AND t1.dealStatus=2 AND t1.dealTime>=@1)");
            sb.Append("  OR (t1.applyStatus =2 AND t1.dealStatus=1 AND t1.dealTime>=@1))");

            return DbHelper.CurrentDb.FirstOrDefault<V_Withdraw>(sb.ToString(), userId, date);
        }

        /// <summary>
        /// 获取用户已提现金额（已转账）
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public decimal GetPartnerWithdrawInviter(string userId)
        {
            // Already-paid total used by the balance checks in AddWxWithdraw and Validate. It
            // counts only rows approved and transferred (2/2).
            var sql = "SELECT sum(amount) from PartnerWithdrawInviter WHERE userId=@0 and applystatus=2 and dealstatus=2";
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userId);
        }

        /// <summary>
        /// 根据类型获取总提现额
        /// </summary>
        /// <param name="query"></param>
        /// <param name="type">1：已提现 2：未提现</param>
        /// <returns></returns>
        public decimal GetWithdrawByType(Dictionary<string, string> query, int type)
        {
            var sql = " SELECT SUM(amount) from V_Withdraw WHERE 1=1 ";
            // type 1 sums transferred rows (2/2). type 2 sums rows where neither status is 2. Any
            // other type adds no status filter.
            if (type == 1)
            {
                sql += " AND (applyStatus =2 AND dealStatus =2) ";
            }
            else if (type == 2)
            {
                sql += " AND (applyStatus !=2 AND dealStatus !=2) ";
            }

            var args = new List<object>();
            if (query.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, string> condition in query)
                {
                    switch (condition.Key.ToLower())
                    {
                        // "name" is handled by its own case, so it is added even when its value is
                        // empty and never goes through IsSafeColumn. Other keys follow the same
                        // rules as Page.
                        case "name":
                            sql += string.Format(" AND name like '%'+@{0}+'%'", i);
                            i++;
                            args.Add(condition.Value);
                            break;
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            args.Add(condition.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            args.Add(condition.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(condition.Value) && IsSafeColumn(condition.Key))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, i);
                                i++;
                                args.Add(condition.Value);
                            }
                            break;
                    }

                }
            }
            // Placeholders are numbered per added condition, so args lines up with @0…@n as in
            // Search.
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, args.ToArray());
        }

        /// <summary>
        ///自己转账系统处理
        /// </summary>
        /// <param name="id"></param>
        /// <param name="apply"></param>
        /// <param name="deal"></param>
        /// <param name="r"></param>
        public void DoWithdrawSelf(Guid id, int apply, int deal, string r)
        {
            bool transferred = false;
            try
            {
                lock(_lockobj) {
                        //处理提现
                    var ll = FirstOrDefault("where id=@0", id);
                    if (ll == null)
                    {
                        throw new BybExecptionExt("请确认是否合伙人提现信息");
                    }
                    // A record that is already 2/2 is refused, so the same withdrawal cannot be
                    // paid twice.
                    if (ll.dealStatus == 2 && ll.applyStatus == 2)
                    {
                        throw new BybExecptionExt("已经处理了该笔合伙人的提现申请");
                    }
                    var user = new UserInviterService().GetById(ll.userId.ToString());
                    if (user == null)
                    {
                        throw new BybExecptionExt("该合伙人不存在");
                    }

                    // The transaction begins only after the lookups succeed. If it is called from
                    // AddWithdrawShiShi, this runs inside that method's open transaction on the
                    // same CurrentDb.
                    DbHelper.CurrentDb.BeginTransaction();
                    if (ConfigService.IsDev)
                    {
                        // In development mode the stored amount is overwritten with 0.1 before
                        // logging and transfer, and that value is saved with the record.
                        ll.amount = 0.1M;
                    }
                    // Only deal 2 moves money. Any other deal value only updates the statuses and
                    // dealTime below.
                    if (deal == 2)
                    {
                        var accountLog = new AccountLog();
                        accountLog.amount = ll.amount;
                        accountLog.brokerage = 0.00M;
                        accountLog.createTime = DateTime.Now;
                        accountLog.fromName = "自己";
                        accountLog.fromUser = ll.bankName + Utils.ReplaceToNewChar(ll.bankNo);
                        accountLog.giveby = 2;
                        accountLog.offAmount = 0.00M;
                        accountLog.onAmount = 0.00M;
                        accountLog.totalBalance = user.totalBalance;
                        accountLog.type = 3;
                        accountLog.userId = user.id;
                        accountLog.parentId = user.id;
                        accountLog.parentName = user.name;
                        accountLog.userType = (int)DTEnums.WalletSetupTypeEnum.PartnerInviter;
                        // The account log is saved before the transfer, so a failed transfer rolls
                        // it back along with everything else.
                        DbHelper.CurrentDb.Save(accountLog);

                        //执行操作
                        TodoExecute(accountLog, ll);
                        transferred = true;

                        //发送短信通知
                        Garletix.Common.Sms.Aliyu.SendMsg(user.tel, user.name, ll.amount.ToString());
                    }
                    // apply and deal are stored exactly as passed, for example 2/3 when
                    // AddWithdrawShiShi reports a failure.
                    ll.applyStatus = apply;
                    ll.dealStatus = deal;
                    ll.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(ll);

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
                    // Writes the final statuses with a direct update instead of re-saving the
                    // loaded object, then commits.
                    DbHelper.CurrentDb.Execute("update [PartnerWithdrawInviter] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
                    DbHelper.CurrentDb.CompleteTransaction();
                    return;
                }
                // Without a transfer everything is rolled back and the exception goes to the
                // caller.
                DbHelper.CurrentDb.AbortTransaction();
                throw ex;
            }
        }

        public void DoWithdraw(Guid id, int apply, int deal, string r)
        {
            // Marks the point after which the payout has happened, exactly as in DoWithdrawSelf.
            bool transferred = false;
            try
            {
                lock (_lockobj)
                {
                    //处理提现
                    var ll = FirstOrDefault("where id=@0", id);
                    if (ll == null)
                    {
                        throw new BybExecptionExt("请确认是否司机提现信息");
                    }
                    if ((ll.dealStatus == 2 && ll.applyStatus == 2)
                        || ll.applyStatus == 3
                        || (ll.remark != null && ll.remark.StartsWith("转账失败原因:")))
                    {
                        throw new BybExecptionExt("已经处理了该笔司机的提现申请");
                    }
                    var user = new UserInviterService().GetById(ll.userId.ToString());
                    if (user == null)
                    {
                        throw new BybExecptionExt("该司机不存在");
                    }

                    DbHelper.CurrentDb.BeginTransaction();
                    if (ConfigService.IsDev)
                    {
                        ll.amount = 0.1M;
                    }

                    #region 修改日志
                    // The manager audit log is best-effort. Any error, including the lack of a
                    // current manager, is swallowed so processing continues.
                    try
                    {
                        var manager_name = ManagerUtils.GetCurrentUser().real_name;
                        if (!string.IsNullOrEmpty(manager_name))
                        {
                            var me = AppService.ManagerService.GetModel(manager_name);
                            if (me != null && user != null)
                            {
                                var msg = new System.Text.StringBuilder();
                                msg.AppendFormat("用户:{0} 将司机 {1} 的申请提现信息：\r\n",
                                    me.user_name,
                                    user.name + "_" + user.tel);
                                // When a status is 3, the reason r is appended to its display
                                // name. For example, apply 3 with r "资料不符" logs "拒绝资料不符".
                                msg.AppendFormat("审核状态改为:{0} ,处理状态修改为: {1}",
                                    apply == 3 ? GetApplyName(apply.ToString()) + r : GetApplyName(apply.ToString()),
                                    deal == 3 ? GetDealName(deal.ToString()) + r : GetDealName(deal.ToString()));
                                AppService.ManagerLogService.Add(me.id, me.user_name, DTEnums.ActionEnum.Update.ToString(), msg.ToString());
                            }
                        }

                    }
                    catch (Exception)
                    {
                    }

                    #endregion

                    #region 自己转账
                    if (deal == 2)
                    {
                        var accountLog = new AccountLog();
                        accountLog.amount = ll.amount;
                        accountLog.brokerage = 0.00M;
                        accountLog.createTime = DateTime.Now;
                        accountLog.fromName = "自己";
                        accountLog.fromUser = ll.bankName + Utils.ReplaceToNewChar(ll.bankNo);
                        accountLog.giveby = 2;
                        accountLog.totalBalance = user.totalBalance;
                        // The account log type comes from AccountLogTypeEnum.Withdraw and userType
                        // from CoperativeInviter, whereas DoWithdrawSelf uses type 3 and
                        // PartnerInviter.
                        accountLog.type = (int)DTEnums.AccountLogTypeEnum.Withdraw;
                        accountLog.userId = user.id;
                        accountLog.parentId = user.id;
                        accountLog.parentName = user.name;
                        accountLog.userType = (int)DTEnums.WalletSetupTypeEnum.CoperativeInviter;
                        DbHelper.CurrentDb.Save(accountLog);

                        //执行操作
                        TodoExecute(accountLog, ll);
                        transferred = true;

                        //发送短信通知
                        Garletix.Common.Sms.Aliyu.SendMsg(user.tel, user.name, ll.amount.ToString());

                    }
                    #endregion

                    //如果是拒绝-把钱打回去  

                    if (apply == 3 && (deal != 3 || string.IsNullOrEmpty(r)))
                    {
                        // A rejection refunds ll.amount to both balances, unless it is a
                        // deal-3-with-reason case, which the next block handles. This way one call
                        // never refunds twice. For example, apply 3 with deal 1 refunds here.
                        user.totalBalance += ll.amount;
                        user.onBalance += ll.amount;
                        DbHelper.CurrentDb.Save(user);
                    }
                    if (deal == 3 && !string.IsNullOrEmpty(r))
                    {
                        // A failed transfer with a reason refunds, records the reason in remark,
                        // and is stored as dealStatus 4 instead of 3. For example, apply 3, deal
                        // 3, r "账号错误" refunds once, here only.
                        ll.remark = "转账失败原因:" + r;
                        user.totalBalance += ll.amount;
                        user.onBalance += ll.amount;
                        DbHelper.CurrentDb.Save(user);
                        deal = 4;
                    }
                    ll.applyStatus = apply;
                    ll.dealStatus = deal;
                    ll.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(ll);

                    DbHelper.CurrentDb.CompleteTransaction();
                }
            }
            catch (Exception ex)
            {
                // When the payout has gone out, the statuses are still written and committed.
                // Unlike DoWithdrawSelf, the exception is rethrown in both cases.
                if (transferred)
                {
                    // The money has gone out: what was saved stays and the withdrawal is marked
                    // done, so processing it again does not pay a second time.
                    DbHelper.CurrentDb.Execute("update [PartnerWithdrawInviter] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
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
        /// 转账<拨款>方式
        /// </summary>
        /// <param name="accountLog"></param>
        /// <param name="model"></param>
        private void TodoExecute(AccountLog accountLog, PartnerWithdrawInviter model)
        {
            // Only bankName "支付宝" triggers a transfer. "微信", and any other name such as the
            // "微信小程序" records written by AddWxWithdraw, returns without moving money.
            switch (model.bankName)
            {
                case "支付宝":
                    AlipayFundTransUniTransferResponse paySuccess = AliAppApiPlay.Transfer(model.bankNo, model.bankUser, accountLog.amount, "搬运帮", "转账到用户");

                    // An error response or a missing OutBizNo throws with Alipay's SubMsg. The
                    // caller then rolls back its transaction, because transferred is still false.
                    if (paySuccess.IsError)
                    {
                        throw new BybExecptionExt(paySuccess.SubMsg);

                    }
                    if (string.IsNullOrEmpty(paySuccess?.OutBizNo))
                    {
                        throw new BybExecptionExt(paySuccess?.SubMsg);

                    }
                    // OutBizNo is saved as outTransNo right away, within the caller's transaction.
                    model.outTransNo = paySuccess?.OutBizNo;
                    Save(model);
                    break;
                case "微信":
                    break;
            }
        }

        #region 辅助方法
        /// <summary>
        /// 列名校验
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool IsSafeColumn(string name)
        {
            // The key must start with a letter or underscore, followed by letters, digits,
            // underscores or dots. For example, "t1.name" passes and "name desc" fails because of
            // the space.
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_\.]*$");
        }

        /// <summary>
        /// 申请状态
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetApplyName(string type)
        {
            // Maps the applyStatus code to its display name. "2" and "3" have their own names, and
            // every other value shows as pending.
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

        /// <summary>
        /// 处理状态
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetDealName(string type)
        {
            // Maps the dealStatus code to its display name. "1" and any unknown code, including
            // the 4 written by DoWithdraw, show as not transferred.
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
        #endregion
    }
}

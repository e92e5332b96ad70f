using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Common;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;
using WxPayAPI;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 用户保证金提取Service
    /// </summary>
    public class WorkerBondWithdrawService : ServiceBase<WorkerBondWithdraw>
    {
        private string bargainNo = string.Empty;

        /// <summary>
        /// 申请提取保证金
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool AddBondWithdraw(string userid)
        {
            // All three validations run before the transaction begins. Each failure throws a
            // BybExecptionExt whose message is meant for the user, and the catch aborts and
            // rethrows in every case.
            try
            {
                var user = this.ValidateUser(userid);
                var userBank = ValidateUserBank(user.id.ToString());
                // ValidateBondWithdrawRecord also throws while an earlier request is still open,
                // so an amount is only returned when no pending or approved-but-unpaid record
                // exists.
                var amount = this.ValidateBondWithdrawRecord(userid, user);

                DbHelper.CurrentDb.BeginTransaction();
                // totalBalance starts equal to amount. The record begins as created and not yet
                // transferred, and DoWithdraw later sets the final apply and deal codes.
                var model = new WorkerBondWithdraw
                {
                    amount = amount,
                    bankName = userBank.bankName,
                    bankNo = userBank.bankNo,
                    bankUser = userBank.userName,
                    userId = user.id,
                    applyStatus = (int)BondApplyWithdrawStatusEnum.Create,
                    dealStatus = (int)BondDealWithdrawStatusEnum.WeiZhuanZhang,
                    createTime = DateTime.Now,
                    totalBalance = amount,
                    name = user.name,
                    tel = user.tel,
                    bondTradeNo = user.bondTradeNo,
                };
                DbHelper.CurrentDb.Insert(model);
                DbHelper.CurrentDb.CompleteTransaction();
                return true;
            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw ex;
            }
        }

        /// <summary>
        /// 验证提取保证金记录
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="user"></param>
        private decimal ValidateBondWithdrawRecord(string userid, UserWorker user)
        {
            //没有缴纳流水的老用户按配置的保证金金额提取
            decimal amount = ConfigService.BondAmount;

            //判断
            var bargain = new BargainLogService().GetBargainLog(userid, user.bondTradeNo, (int)Model.Enums.BargainType.bond_in);
            // Example: with a configured bond of 500 and a bond_in log of 300 for this trade
            // number, 300 is withdrawn; with no such log, 500 is withdrawn.
            if (bargain != null)
            {
                amount = bargain.amount;
            }

            // Any record that GetBondWithdraw still counts as open blocks a new application;
            // rejected, transferred or failed ones do not.
            var model = this.GetBondWithdraw(userid);
            if (model != null)
            {
                throw new BybExecptionExt($"您已经申请了提取保证金");
            }

            return amount;
        }

        /// <summary>
        /// 验证用户是否绑带了支付宝
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        private static UserBank ValidateUserBank(string userid)
        {
            // Only the user's Alipay-type bank entries are fetched; a null list and an empty list
            // both mean no bound account.
            var userBankList = new UserBankService().GetAliPayList(userid, (int)BankTypeEnum.AliAccount);
            UserBank userBank = null;
            if (userBankList == null)
            {
                throw new BybExecptionExt("未绑定支付宝帐号");
            }

            if (userBankList.Count == 0)
            {
                throw new BybExecptionExt("未绑定支付宝帐号");
            }

            // Every entry must belong to userid or the whole call fails. Among them, the last
            // entry whose type is the Alipay pay type is returned, and null comes back if none
            // matches.
            foreach (var item in userBankList)
            {
                if (item.userId.ToString() != userid)
                {
                    throw new BybExecptionExt("未绑定支付宝帐号");
                }
                if (item.type == (int)PayTypeEnum.ZhiFuBao)
                {
                    userBank = item;
                }

            }

            return userBank;
        }

        /// <summary>
        /// 判断用户的数据
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        private UserWorker ValidateUser(string userid)
        {
            // The checks run in a fixed order, so the user sees the first failing reason: missing
            // user, unpaid bond, already withdrawing, blocked account, then missing trade number.
            var user = new UserWorkerService().GetById(userid);
            if (user == null)
            {
                throw new BybExecptionExt("用户不存在");
            }

            if (user.bondStatus == (int)WorkerBondStatus.UnPaid)
            {
                throw new BybExecptionExt("您还没有缴纳保证金");
            }

            if (user.bondStatus == (int)WorkerBondStatus.Withdraw)
            {
                throw new BybExecptionExt("您已经申请了提取保证金");
            }

            if (user.isBlock)
            {
                throw new BybExecptionExt("您的账户已冻结,暂不能提取保证金,请联系客服");
            }

            if (string.IsNullOrEmpty(user.bondTradeNo))
            {
                throw new BybExecptionExt("没有找到缴纳保证金记录");
            }

            //判断缴纳保证金的流水是否正确
            if (!string.IsNullOrEmpty(user.bondTradeNo) && !this.IsExistsBondWithdrawAccond(user.id.ToString(), user.bondTradeNo))
            {
                // When no bond_in bargain log matches the trade number, accounts created on or
                // before the fixed cutoff date are still let through, and
                // ValidateBondWithdrawRecord then falls back to the configured bond amount for
                // them. Newer accounts are rejected.
                if (user.createTime.Date <= DateTime.Parse("2019-09-08"))
                {
                    //这些老用户允许继续将保证金提取出来
                }
                else
                {
                    throw new BybExecptionExt("没有找到缴纳保证金记录");
                }

            }

            return user;
        }

        /// <summary>
        /// 获取缴纳保证金记录
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public WorkerBondWithdraw GetBondWithdraw(string userid)
        {
            //处理中不允许再提取保证金
            var model = this.FirstOrDefault(" where userId=@0 and ((dealStatus=1 and applyStatus=2) OR (dealStatus=1 and applyStatus=1))", userid);
            // Returns the first record with dealStatus 1 (not transferred) and applyStatus 1 or 2
            // (pending or approved), as named by GetDealName and GetApplyName; null means no open
            // request.
            return model;
        }

        /// <summary>
        /// 判断是否存在提取保证金记录
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="bondTradeNo"></param>
        /// <returns></returns>
        public bool IsExistsBondWithdrawAccond(string userid, string bondTradeNo)
        {
            // True only when a bond_in bargain log exists for this user and trade number, which
            // ValidateUser treats as proof that the bond was paid.
            var model = new BargainLogService().GetBargainLog(userid, bondTradeNo, (int)Model.Enums.BargainType.bond_in);
            if (model != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据条件获取提现记录
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="query"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<WorkerBondWithdraw> Search(int page, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // The LEFT JOIN keeps every withdrawal row and selects only B columns, so the
            // bondStatus join condition does not remove rows. Filters are appended as AND clauses
            // after the always-true WHERE 1=1.
            var sql = " SELECT B.* FROM  WorkerBondWithdraw AS B LEFT JOIN [UserWorker] AS U ON B.userId=U.id AND U.bondStatus =3 WHERE 1=1";

            List<object> parms = new List<object> { };

            if (query.Count > 0)
            {
                // Placeholders are numbered in dictionary order and advance only when a value is
                // added, so @n always matches parms[n]. Example: the keys star, status and name
                // give createTime>=@0, the status clause with no parameter, then B.[name] like @1.
                var index = 0;
                foreach (var item in query)
                {
                    // Keys are matched case-insensitively; 'star' and 'end' bound createTime
                    // inclusively.
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            sql += string.Format(" AND B.createTime>=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND B.createTime<=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "status":
                            // Status '1' selects open requests, the same condition GetBondWithdraw
                            // uses. Any other value selects rows that are approved and
                            // transferred, or rows whose transfer failed.
                            if (item.Value == "1")
                            {
                                sql += " AND ((dealStatus=1 AND applyStatus=2) OR (dealStatus=1 AND applyStatus=1))";
                            }
                            else
                            {
                                sql += " AND ((dealStatus=2 AND applyStatus=2) OR (dealStatus=3 AND applyStatus=1))";
                            }
                            break;

                        default:
                            // Any other key is treated as a column of B: ']' is doubled to keep
                            // the bracketed name intact, empty values are skipped, and the value
                            // is matched as a substring.
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND B.[{0}] like '%'+@{1}+'%' ", item.Key.Replace("]", "]]"), index);
                                index++;
                                parms.Add(item.Value);
                            }
                            break;
                    }

                }

            }
            // orderby is appended as it stands, so the caller must supply the leading ORDER BY,
            // e.g. ' ORDER BY B.createTime DESC'. It is used only when it holds just word
            // characters, spaces, commas, dots and brackets; otherwise it is dropped.
            if (!string.IsNullOrEmpty(orderby) && Regex.IsMatch(orderby, @"^[\w\s,\.\[\]]+$"))
            {
                sql += orderby;
            }

            return DbHelper.CurrentDb.Page<WorkerBondWithdraw>(page, pageSize, sql, parms.ToArray());
        }

        /// <summary>
        /// 获取已提现成功的总额
        /// </summary>
        /// <returns></returns>
        public decimal GetTotalBondWithdraw()
        {
            try
            {
                // Sums approved requests whatever their deal status. Any exception yields zero, so
                // zero can mean either no rows or a failed query.
                var sql = "SELECT SUM(amount) FROM [WorkerBondWithdraw] where applystatus=2";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
            }
            catch (Exception)
            {
                return decimal.Zero;
            }

        }

        /// <summary>
        /// 拼接查询条件
        /// </summary>
        /// <param name="query"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        private static List<object> MakeParms(Dictionary<string, string> query, ref string sql)
        {
            // Builds the same filters as Search but with unprefixed column names, for queries on
            // WorkerBondWithdraw alone. sql is extended by reference, and the returned list lines
            // up with the @n placeholders it added.
            List<object> parms = new List<object> { };

            if (query.Count > 0)
            {
                var index = 0;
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
                        case "status":
                            // This clause is ANDed onto the caller's own status condition.
                            // Example: in GetTotalBondWithdrawOut, status '1' matches no rows,
                            // while any other value leaves only the dealStatus 2 rows.
                            if (item.Value == "1")
                            {
                                sql += " AND ((dealStatus=1 AND applyStatus=2) OR (dealStatus=1 AND applyStatus=1))";
                            }
                            else
                            {
                                sql += " AND ((dealStatus=2 AND applyStatus=2) OR (dealStatus=3 AND applyStatus=1))";
                            }
                            break;

                        default:
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND [{0}] like '%'+@{1}+'%' ", item.Key.Replace("]", "]]"), index);
                                index++;
                                parms.Add(item.Value);
                            }
                            break;
                    }

                }

            }

            return parms;
        }

        /// <summary>
        /// 获取提取中的保证金总额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetTotalBondWithdrawIn(Dictionary<string, string> query)
        {
            try
            {
                // Counts open requests, the same condition GetBondWithdraw uses. Filters from
                // MakeParms narrow the count further, and any exception returns zero.
                var sql = "SELECT SUM(amount) FROM [WorkerBondWithdraw] WHERE ((applystatus=2 AND dealStatus=1) OR (applystatus=1 AND dealStatus=1))";
                var parms = MakeParms(query, ref sql);
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
            }
            catch (Exception)
            {
                return default(decimal);
            }
        }

        /// <summary>
        /// 获取已转账的保证金总额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetTotalBondWithdrawOut(Dictionary<string, string> query)
        {
            try
            {
                // Counts approved and transferred requests; like the other totals, a failure
                // returns zero instead of throwing.
                var sql = "SELECT SUM(amount) FROM [WorkerBondWithdraw] WHERE applystatus=2 AND dealStatus=2";
                var parms = MakeParms(query, ref sql);
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parms.ToArray());
            }
            catch (Exception)
            {
                return default(decimal);
            }
        }

        /// <summary>
        /// Static, so DoWithdraw calls on any instance in this process run one at a time. Two
        /// reviews of the same request therefore cannot pass the already-processed check together.
        /// </summary>
        private static object _lockobj = new object();

        /// <summary>
        /// Applies an administrator's decision to one request: apply and deal are the new status
        /// codes, and c is the rejection or failure reason added to log text and messages. A deal
        /// of Success triggers the transfer. A NoPass apply, or a NoPass deal with a reason,
        /// returns the worker to paid.
        /// </summary>
        public void DoWithdraw(System.Guid id, int apply, int deal, string c)
        {
            bool transferred = false;
            try
            {
                lock (_lockobj)
                {

                    //1  判断保证金信息流水是否存在
                    var model = this.FirstOrDefault("where id=@0", id);
                    if (model == null)
                    {
                        throw new BybExecptionExt("请确认工人提取保证金信息");
                    }

                    // A request that is already approved and transferred (both codes 2) is
                    // refused, so a repeated call cannot pay twice. Requests in any other state
                    // may be processed again.
                    if (model.dealStatus == 2 && model.applyStatus == 2)
                    {
                        throw new BybExecptionExt("已经处理了该笔工人提取保证金申请");
                    }

                    var user_worker = new UserWorkerService().GetById(model.userId.ToString());
                    if (user_worker == null)
                    {
                        throw new BybExecptionExt("该工人不存在");
                    }

                    // The transaction starts inside the lock and covers every save below,
                    // including the bargain log and the worker updates.
                    DbHelper.CurrentDb.BeginTransaction();

                    // In development the amount is replaced by 0.1 before the transfer, and that
                    // value is also what gets saved on the record and in the bargain log.
                    if (ConfigService.IsDev)
                    {
                        model.amount = (decimal)0.1;
                    }

                    //2 更新工人保证金记录
                    #region 操作记录

                    try
                    {
                        // This first audit entry is wrapped, so a missing current user or a
                        // logging error never stops processing.
                        var username = ManagerUtils.GetCurrentUser().real_name;
                        if (!String.IsNullOrEmpty(username))
                        {
                            var manager = AppService.ManagerService.GetModel(username);
                            var wm = user_worker;
                            if (manager != null && wm != null)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat("用户:{0} 将工人 {1} 的申请提取保证金信息：\r\n", manager.user_name, wm.name + "_" + wm.tel);
                                // The reason c is appended to the status name only for the NoPass
                                // apply or deal codes.
                                sb.AppendFormat("审核状态改为:{0} ,处理状态修改为: {1}", apply == (int)BondApplyWithdrawStatusEnum.NoPass ? GetApplyName(apply.ToString()) + c : GetApplyName(apply.ToString()), deal == (int)BondDealWithdrawStatusEnum.NoPass ? GetDealName(deal.ToString()) + c : GetDealName(deal.ToString()));

                                AppService.ManagerLogService.Add(manager.id, manager.user_name, DTEnums.ActionEnum.查看.ToString(), sb.ToString(), null, 0);
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                    #endregion

                    //3 如果转账成功保存流水记录并且将保证金修改为0.同时推送消息
                    if (deal == (int)BondDealWithdrawStatusEnum.Success)
                    {
                        this.TodoExecute(model);
                        transferred = true;

                        //3.1 写入余额流水

                        var barginlog = new BargainLog
                        {
                            bargainNo = string.IsNullOrEmpty(this.bargainNo) ? "" : this.bargainNo,
                            orderNo = "",
                            remark = "保证金提取",
                            status = (int)Model.Enums.BargainLogStatus.success,
                            bargainType = (int)Model.Enums.BargainType.bond_out,
                            userId = model.userId,
                            amount = model.amount,
                            insertTime = DateTime.Now,
                        };

                        new BargainLogService().Save(barginlog);

                        //3.2 推送消息给用户
                        new MessageService().AddMsg(new AddMsgInput()
                        {
                            Content = "您的保证金提取已通过，提取款项将在5天内到达您的账户，请及时查验核对，如有疑问欢迎致电客服",
                            Title = "您的保证金提取已通过",
                            MessageType = DTEnum.MessageType.Public,
                            UserId = user_worker.id,
                            MsgGetType = DTEnum.MsgGetType.User,
                            SendType = DTEnum.MsgSendType.System,
                            OrderNo = "1",
                        }, "");

                        //3.3 将保证金修置为0
                        user_worker.bondStatus = (int)WorkerBondStatus.UnPaid;
                        // Setting the worker back to unpaid makes ValidateUser refuse further
                        // withdrawals until a new bond is paid.
                        user_worker.bondStatusMsg = "保证金已提现，等待缴纳";
                        user_worker.bondPayType = (int)Garletix.Content.Model.Enums.PayType.CASH;

                        DbHelper.CurrentDb.Save(user_worker);
                        // Called after the worker is saved, with the updated bond status.
                        new UserWorkerService().SetWorkerLeavelInfo(user_worker);

                        #region 操作记录

                        // Unlike the first audit entry, this one is not wrapped. An error here
                        // reaches the outer catch with transferred set to true.
                        var username = ManagerUtils.GetCurrentUser().real_name;
                        if (!String.IsNullOrEmpty(username))
                        {
                            var manager = AppService.ManagerService.GetModel(username);
                            var wm = user_worker;
                            if (manager != null && wm != null)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat("用户:{0} 将工人 {1} 的申请提取保证金信息：\r\n", manager.user_name, wm.name + "_" + wm.tel);
                                sb.AppendFormat("审核状态改为:{0} ,处理状态修改为: {1}", apply == (int)BondApplyWithdrawStatusEnum.NoPass ? GetApplyName(apply.ToString()) + c : GetApplyName(apply.ToString()), deal == (int)BondDealWithdrawStatusEnum.NoPass ? GetDealName(deal.ToString()) + c : GetDealName(deal.ToString()));
                                sb.AppendFormat("工人保证金状态更新为:{0}", GetBondStatusName(wm.bondStatus.ToString()));
                                AppService.ManagerLogService.Add(manager.id, manager.user_name, DTEnums.ActionEnum.查看.ToString(), sb.ToString(), null, 0);
                            }
                        }
                        #endregion
                    }

                    //4 拒绝退款,推送消息给用户
                    if (apply == (int)BondApplyWithdrawStatusEnum.NoPass)
                    {
                        // A rejected application puts the worker back to paid, which ValidateUser
                        // accepts for a later application.
                        user_worker.bondStatus = (int)WorkerBondStatus.Paid;

                        //推送消息
                        new MessageService().AddMsg(new AddMsgInput()
                        {
                            Content = "您的保证金提取已拒绝，拒绝原因为：" + c,
                            Title = "您的保证金提取已拒绝",
                            MessageType = DTEnum.MessageType.Public,
                            UserId = user_worker.id,
                            MsgGetType = DTEnum.MsgGetType.User,
                            SendType = DTEnum.MsgSendType.System,
                            OrderNo = "1",
                        }, "");

                        DbHelper.CurrentDb.Save(user_worker);

                    }


                    //转账失败
                    if (deal == (int)BondDealWithdrawStatusEnum.NoPass && !String.IsNullOrEmpty(c))
                    {
                        // Runs only when a reason is given; without c, this branch does nothing
                        // and the deal stays NoPass. With a reason, the stored deal becomes Fail
                        // instead of NoPass.
                        model.remark = "转账失败原因:" + c;
                        user_worker.bondStatus = (int)WorkerBondStatus.Paid;

                        new MessageService().AddMsg(new AddMsgInput()
                        {
                            Content = "您的保证金转账失败，失败理由为：" + c,
                            Title = "您的保证金转账失败",
                            MessageType = DTEnum.MessageType.Public,
                            UserId = user_worker.id,
                            MsgGetType = DTEnum.MsgGetType.User,
                            SendType = DTEnum.MsgSendType.System,
                            OrderNo = "1",
                        }, "");

                        DbHelper.CurrentDb.Save(user_worker);

                        deal = (int)BondDealWithdrawStatusEnum.Fail;
                    }


                    //5 修改为
                    model.applyStatus = apply;
                    // The record is saved last with the final codes. The transaction commits only
                    // if every step above succeeded.
                    model.dealStatus = deal;
                    model.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(model);



                    DbHelper.CurrentDb.CompleteTransaction();

                }
            }
            catch (Exception ex)
            {
                // Errors are written through the WxPayAPI logger before the transaction is settled
                // and the exception rethrown.
                WxPayAPI.Log.Error(this.GetType().ToString(), $"保证金转账错误：{ex.Message}");

                if (transferred)
                {
                    // The money has gone out: what was saved stays and the request is marked
                    // done, so processing it again does not pay a second time.
                    DbHelper.CurrentDb.Execute("update [WorkerBondWithdraw] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
                else
                {
                    // Nothing was paid, so every change made in this call is rolled back and the
                    // request keeps its earlier state.
                    DbHelper.CurrentDb.AbortTransaction();
                }
                throw ex;

            }
        }

        /// <summary>
        /// 进行转账
        /// </summary>
        /// <param name="model"></param>
        private void TodoExecute(WorkerBondWithdraw model)
        {
            // Only the Alipay bank name triggers a transfer; '微信' and any other name fall through
            // without paying.
            switch (model.bankName)//1,支付宝，2,微信 3是代付银行卡,目前只支持支付宝
            {
                case "支付宝":
                    {
                        // Sends the record's amount to its bank number and account holder. These
                        // values were copied from the user's bound Alipay entry in
                        // AddBondWithdraw.
                        var aliperTransferResult = Garletix.Common.AliPay.app.AliAppApiPlay.Transfer(model.bankNo,
                            model.bankUser,
                            model.amount, "搬运帮",
                            "保证金转账到用户"
                        );
                        if (aliperTransferResult.IsError)
                        {
                            // The result's sub-message becomes the exception text shown upstream.
                            throw new BybExecptionExt(aliperTransferResult.SubMsg);
                        }
                        try
                        {
                            // bargainNo is taken only when the code, message and order number are
                            // all present, the code and message match the exact values checked
                            // here, and no sub-code is set. Errors while reading them are ignored,
                            // leaving bargainNo unchanged.
                            if (aliperTransferResult.Code != null && aliperTransferResult.Msg != null && aliperTransferResult.OrderId != null)
                            {
                                if (aliperTransferResult.Code.Equals("10000") && aliperTransferResult.Msg.Equals("Success") && aliperTransferResult.SubCode == null && !string.IsNullOrEmpty(aliperTransferResult.OrderId))
                                {
                                    bargainNo = aliperTransferResult.OrderId;
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                    break;
                case "微信":
                    break;

            }
        }

        /// <summary>
        /// 获取审核状态名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetApplyName(string type)
        {
            // Maps applyStatus codes to names for the audit logs; anything other than '2' or '3',
            // including '1', reads as pending review.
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
        /// 获取处理状态名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetDealName(string type)
        {

            // Maps dealStatus codes; '1' and unknown codes both read as not transferred.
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

        /// <summary>
        /// 获取保证金状态名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetBondStatusName(string type)
        {
            // Maps bondStatus codes for the second audit entry; unknown codes give an empty
            // string.
            switch (type)
            {
                case "0":
                    return "待缴纳";

                case "1":
                    return "已缴纳";

                case "2":
                    return "缴纳失败";

                case "3":
                    return "申请提取中";
                default:
                    return "";

            }
        }
    }
}

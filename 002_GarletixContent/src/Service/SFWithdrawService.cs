using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using System.Text;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    public class SFWithdrawService : ServiceBase<SFWithdraw>
    {
        /// <summary>
        /// Static, so it serializes user withdrawals and operator actions across every instance of
        /// this service in the process.
        /// </summary>
        private static object _lockobj = new object();

        /// <summary>
        /// Validates the request, then inserts an applying, not-dealt SFWithdraw row and subtracts
        /// the amount from the user, both in one transaction.
        /// </summary>
        public void AddSFWithdraw(AddWithdrawInput input)
        {
            UserBusiness user;
            UserBank bank;
            // Validate runs inside the lock so that two simultaneous requests from the same user
            // in this process cannot both pass the once-per-day check before either row is
            // inserted.
            lock (_lockobj)
            {
            // Validation errors are thrown before the transaction starts, so they reach the caller
            // unwrapped and there is nothing to roll back.
            Validate(input, out user, out bank);

            try
            {
                DbHelper.CurrentDb.BeginTransaction();

                SFWithdraw model = new SFWithdraw();
                model.amount = input.Amount;
                model.bankName = bank.bankName;
                model.bankNo = bank.bankNo;
                model.bankUser = bank.userName;
                model.userId = user.id;
                model.applyStatus = (int)TAWCApplyStatus.Applying;
                model.dealStatus = (int)TAWCDealStatus.NoDeal;
                model.createTime = DateTime.Now;
                // These balance snapshots are taken before the deduction below, so the row records
                // the balances the request was made against.
                model.totalBalance = user.totalBalance;
                model.onAmount = user.onBalance;
                model.offAmount = user.offBalance;
                DbHelper.CurrentDb.Insert(model);

                //扣除账户余额
                user.totalBalance -= input.Amount;
                user.onBalance -= input.Amount;

                // The amount comes out of onBalance first, and any shortfall is taken from
                // offBalance. Example: amount 100 with total 500, on 60 and off 200 gives total
                // 400 and on -40, so off becomes 200 + (-40) = 160 and on is reset to 0.
                if (user.onBalance <= 0)
                {
                    if (user.offBalance > 0)
                    {
                        user.offBalance = user.offBalance + user.onBalance;
                    }
                    user.onBalance = 0;
                }

                // The user is saved in the same transaction as the insert, so if either fails both
                // are rolled back.
                DbHelper.CurrentDb.Save(user);

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back the insert and the balance change, then rethrows with the original
                // message appended to a generic withdrawal-failed text.
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("提现失败" + ex.Message);
            }
            }
        }

        /// <summary>
        /// Throws a BybExecptionExt for the first rule that is broken, in this order: requests are
        /// accepted only on a Wednesday (server local time); there must be no other live request
        /// since today; the account must not be blocked; a withdrawal password must be set and must
        /// match; a payout account must be found and be owned by the user; and the amount must not
        /// exceed totalBalance. On success, user and bank are handed back for the insert.
        /// </summary>
        private void Validate(AddWithdrawInput input, out UserBusiness user, out UserBank bank)
        {
            if (DateTime.Now.DayOfWeek != DayOfWeek.Wednesday)
            {
                throw new BybExecptionExt("每周三才可以发起提现申请");
            }
            // Any of the user's requests that is still applying, or approved and dealt, with a
            // create or deal time on or after the date part of the current UTC time counts as the
            // one request allowed. The date is passed as a string.
            if (GetDriverWithdraw(input.UserId, DateTime.Now.ToUniversalTime().Date.ToString()) != null)
            {
                throw new BybExecptionExt("每周三才只可以发起一笔有效的提现申请");
            }

            //判断用户是否被冻结了
            user = new UserBusinessService().GetById(input.UserId);
            if (user.isBlock)
            {
                throw new BybExecptionExt("您的账户已冻结,暂不能提现,请联系客服");
            }

            //校验提现密码
            string cryptWithdrawPassword = DESEncrypt.Encrypt(input.Password, user.salt);

            // The typed password is DES-encrypted with the user's salt and compared with the
            // stored withdrawPwd. If either value is empty, the user is told to set a password
            // first rather than told it is wrong.
            if (!string.IsNullOrEmpty(cryptWithdrawPassword) && !string.IsNullOrEmpty(user.withdrawPwd))
            {
                if (!user.withdrawPwd.Equals(cryptWithdrawPassword))
                {
                    throw new BybExecptionExt("提现密码错误");
                }
            }
            else
            {
                throw new BybExecptionExt("请先设置提现密码");
            }

            //验证支付宝帐号
            bank = new UserBank();
            // When BankId is empty or Guid.Empty, the first Type 2 entry from the user's Alipay
            // list is used, looked up with user type 2. Otherwise the given entry is loaded by id.
            if (string.IsNullOrWhiteSpace(input.BankId.ToString()) || Guid.Empty.Equals(input.BankId))
            {
                List<UserBank> banklist = new UserBankService().GetAliPayList(user.id.ToString(), 2);
                if (banklist.Any())
                {
                    foreach (var item in banklist)
                    {
                        if (item.type == 2)
                        {
                            bank = item;
                            break;
                        }
                    }
                }
            }
            else
            {
                bank = new UserBankService().GetBank(input.BankId);
            }
            // A missing account and an account owned by another user both produce the same
            // not-found message.
            if (bank == null)
            {
                throw new BybExecptionExt("支付宝帐号不存在");
            }
            if (bank.userId != user.id)
            {
                throw new BybExecptionExt("支付宝帐号不存在");
            }

            //判断账户余额是否足够
            if (user.totalBalance < input.Amount)
            {
                // The check is against totalBalance, so a request may exceed onBalance;
                // AddSFWithdraw then takes the rest from offBalance.
                throw new BybExecptionExt("提现金额超过余额");
            }
        }

        /// <summary>
        /// Returns the first of the user's requests in status pair (applyStatus 1, dealStatus 1)
        /// created on or after date, or in pair (2,2) or (2,1) dealt on or after date. It returns
        /// null when there is none, which Validate treats as no request yet today.
        /// </summary>
        public V_SFWithdraw GetDriverWithdraw(string userId, string date)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM  V_SFWithdraw WHERE userId=@0 AND");
            sb.Append("((applyStatus=1 AND dealStatus=1 AND createTime>=@1)");
            sb.Append(" OR (applyStatus=2 AND dealStatus=2 AND dealTime>=@1)");
            sb.Append(" OR (applyStatus =2 AND dealStatus=1 AND dealTime>=@1))");
            return DbHelper.CurrentDb.FirstOrDefault<V_SFWithdraw>(sb.ToString(), userId, date);
        }

        /// <summary>
        /// Pages through one user's requests, newest first.
        /// </summary>
        public Page<V_SFWithdraw> GetDriverWithdraw(int page, int pageSize, string userId)
        {
            string sql = "SELECT * from V_SFWithdraw WHERE userId=@0 ORDER BY createTime DESC";

            return DbHelper.CurrentDb.Page<V_SFWithdraw>(page, pageSize, sql, userId);
        }

        public Page<V_SFWithdraw> Search(int page, int pageSize, Dictionary<string, string> query, string orderby)
        {
            string sql = " SELECT * from V_SFWithdraw WHERE 1=1 ";

            List<object> value = new List<object>();
            if (query.Count > 0)
            {
                int n = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", n);
                            n++;
                            value.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", n);
                            n++;
                            value.Add(item.Value);
                            break;
                        default:
                            // Only the key is checked against the identifier pattern because it is
                            // spliced into the SQL text; the value always travels as a parameter.
                            if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, "^[A-Za-z_][A-Za-z0-9_]*$"))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, n);
                                n++;
                                value.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended word for word only when it is a whole 'order by' clause of plain
            // or bracketed column names, each with an optional asc or desc, such as 'ORDER BY
            // createTime DESC, [id]'. Anything else is ignored and no ORDER BY is added.
            if (!string.IsNullOrWhiteSpace(orderby) && Regex.IsMatch(orderby, @"^\s*order\s+by\s+\[?[A-Za-z_][A-Za-z0-9_]*\]?(\s+(asc|desc))?(\s*,\s*\[?[A-Za-z_][A-Za-z0-9_]*\]?(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
            {
                sql += orderby;
            }

            return DbHelper.CurrentDb.Page<V_SFWithdraw>(page, pageSize, sql, value.ToArray());
        }

        /// <summary>
        /// Applies one operator action to the comma-separated request ids, under the shared lock
        /// and in one transaction. apply and deal choose the action: Agree with NoDeal approves;
        /// Agree with DealSuccess transfers the total and marks success; Disgree rejects and
        /// refunds; DealFail with an empty c marks a failed transfer; DealFail with a non-empty c
        /// refuses and refunds, using c as the reason. Any other pair changes nothing, and the
        /// transaction is simply committed.
        /// </summary>
        public void DoSFWithdraw(string ids, int apply, int deal, string c)
        {
            try
            {
                lock (_lockobj)
                {
                    DbHelper.CurrentDb.BeginTransaction();
                    // FormateId runs after BeginTransaction, so a malformed single id also aborts
                    // the transaction that has already begun.
                    var idList = FormateId(ids);

                    // Has to run before UpdateTrnasInfo: it rejects finished or mixed-account
                    // batches and sets payee_account and payee_real_name for the transfer.
                    CheckTransInfo(idList);
                    // Only rows that are approved but not yet dealt (dealStatus 1, applyStatus 2)
                    // are summed, and this total is what a DealSuccess action transfers.
                    var amount = GetTrnasTotalAmountInfo(idList);
                    // When ConfigService.IsDev is set, the transfer amount is overridden to 0.1
                    // whatever the requests add up to.
                    if (ConfigService.IsDev)
                    {
                        amount = Convert.ToDecimal(0.1);
                    }
                    if (apply == (int)TAWCApplyStatus.Agree && deal == (int)TAWCDealStatus.NoDeal)
                    {
                        //审批通过后
                        UpdateTrnasInfo(idList, 1, amount);
                    }
                    else if (deal == (int)TAWCDealStatus.DealSuccess && apply == (int)TAWCApplyStatus.Agree)
                    {
                        //审批通过后,调用支付宝接口传送费用
                        UpdateTrnasInfo(idList, 2, amount);
                    }
                    else if (apply == (int)TAWCApplyStatus.Disgree)
                    {
                        //拒绝提现
                        UpdateTrnasInfo(idList, 3, amount, c);
                    }
                    //调用支付接口失败
                    else if (deal == (int)TAWCDealStatus.DealFail && string.IsNullOrEmpty(c))
                    {
                        UpdateTrnasInfo(idList, 5, amount);
                    }
                    //调用支付接口失败,拒绝其提现
                    else if (deal == (int)TAWCDealStatus.DealFail && !string.IsNullOrEmpty(c))
                    {
                        UpdateTrnasInfo(idList, 6, amount, c);
                    }
                    DbHelper.CurrentDb.CompleteTransaction();
                }
            }
            catch (Exception e)
            {
                // Rolls back every row and balance change made by the handlers, then rethrows.
                DbHelper.CurrentDb.AbortTransaction();
                throw e;
            }
        }

        /// <summary>
        /// Loads the view rows for the ids and throws in three cases: no rows are found; a row has
        /// applyStatus 2 or more together with a dealStatus of 2 or more other than 3 (so (2,2) is
        /// refused, while (2,3) and (2,1) pass); or the rows name more than one bankNo. The first
        /// row's bankNo and bankName then become the payee for the single transfer.
        /// </summary>
        private void CheckTransInfo(List<string> id)
        {
            string sql = "where id in(@0)";
            var transList = Query<V_SFWithdraw>(sql, id).ToArray();

            if (transList != null ? !transList.Any() : false)
            {
                throw new BybExecptionExt("请确认是否是顺丰车司机提现信息");
            }

            if (transList.Where(s => s.dealStatus >= 2 && s.dealStatus != 3 && s.applyStatus >= 2).Count() > 0)
            {
                throw new BybExecptionExt("已经处理了该笔顺丰车司机的提现申请");
            }
            //校验支付宝帐号
            if (transList.Where(s => s.bankNo != transList.First().bankNo).Count() > 0)
            {
                throw new BybExecptionExt("请确认该笔顺丰车司机的提现账户");
            }

            // These instance fields carry the payee to UpdateTrnasInfo, so CheckTransInfo and the
            // transfer must run on the same service instance.
            payee_account = transList.FirstOrDefault()?.bankNo;
            payee_real_name = transList.FirstOrDefault()?.bankName;
        }

        /// <summary>
        /// Sums the amounts of the listed rows that are still at dealStatus 1 and applyStatus 2.
        /// Rows in other states add nothing, and if no row matches the result is 0.
        /// </summary>
        private decimal GetTrnasTotalAmountInfo(List<string> id)
        {
            string sql = "where id in(@0) AND dealStatus=1 AND applyStatus= 2";
            var transList = Query<V_SFWithdraw>(sql, id).ToArray();

            if (transList == null)
            {
                throw new BybExecptionExt("请确认是否是顺丰车司机提现信息");
            }
            return transList.Sum(s => s.amount);
        }

        /// <summary>
        /// Set by CheckTransInfo and read by UpdateTrnasInfo; empty until CheckTransInfo has run on
        /// this instance.
        /// </summary>
        private string payee_account = "";
        private string payee_real_name = "";

        /// <summary>
        /// Dispatches by actionType: 1 approves; 2 transfers and then marks success; 3 rejects with
        /// a refund; 5 marks the transfer failed; 6 refuses with a refund. Any other value does
        /// nothing. amount is used only by 2, and transMessage only by 3 and 6.
        /// </summary>
        private void UpdateTrnasInfo(List<string> id, int actionType, decimal amount = 0, string transMessage = null)
        {
            switch (actionType)
            {
                case 1:
                    //审批通过的操作
                    TransPassAfterTODO(id);
                    break;
                // The transfer is made before any row is updated. If it throws,
                // TransSussfulAfterTODO never runs and DoSFWithdraw rolls back.
                case 2:
                    //产生转账动作
                    TodoExecute((int)WXPayType.AlipayApp, payee_account, payee_real_name, amount);
                    TransSussfulAfterTODO(id);
                    break;
                case 3:
                    TransNoPassAfterTODO(id, transMessage);
                    break;
                case 5:
                    //转账失败
                    TransFaildTODO(id);
                    break;
                case 6:
                    //拒绝
                    TransFaildAfterTODO(id, transMessage);
                    break;
            }
        }

        /// <summary>
        /// For each id, refuses rows already marked DealSuccess with Agree. It then writes an
        /// AccountLog entry with the driver's current figures, sets DealSuccess and dealTime, and
        /// notifies the driver in the app and by SMS. No balance changes here, since AddSFWithdraw
        /// already made the deduction.
        /// </summary>
        private void TransSussfulAfterTODO(List<string> ids)
        {
            foreach (var item in ids)
            {
                var model = FirstOrDefault(@"where id=@0", item);
                if (model == null)
                {
                    throw new BybExecptionExt("请确认是否司机提现信息");
                }
                if (model.dealStatus == (int)TAWCDealStatus.DealSuccess && model.applyStatus == (int)TAWCApplyStatus.Agree)
                {
                    throw new BybExecptionExt("已经处理了该笔司机的提现申请");
                }
                UserBusiness driver = new UserBusinessService().GetById(model.userId.ToString());
                if (driver == null)
                {
                    throw new BybExecptionExt("该司机不存在");
                }

                AccountLog log = new AccountLog();
                log.amount = model.amount;
                log.brokerage = decimal.Zero;
                log.createTime = DateTime.Now;
                log.fromName = "自己";
                // fromUser is the account name followed by the account number as returned by
                // Utils.ReplaceToNewChar.
                log.fromUser = model.bankName + Utils.ReplaceToNewChar(model.bankNo);
                log.giveby = (int)AccountGiveBy.Self;
                log.offAmount = driver.offAmount;
                log.onAmount = driver.onAmount;
                log.totalBalance = driver.totalBalance;
                log.type = (int)TAcctountType.ApplyCash;
                log.userId = driver.id;
                log.parentId = driver.id;
                log.parentName = driver.name;
                log.userType = (int)AccountUserType.Driver;
                DbHelper.CurrentDb.Save(log);

                //发消息提醒
                model.dealStatus = (int)TAWCDealStatus.DealSuccess;
                model.dealTime = DateTime.Now;
                Save(model);

                new MessageService().AddMsg(new AddMsgInput
                {
                    Content = "您的提现款项已到支付宝账户，请注意查收.",
                    Title = "您的提现已通过",
                    MessageType = MessageType.ExtractCash,
                    UserId = driver.id,
                    MsgGetType = MsgGetType.User,
                    SendType = MsgSendType.App,
                    OrderNo = "1"
                }, "");
                Garletix.Common.Sms.Aliyu.SendMsg(driver.tel, driver.name, model.amount.ToString());
            }
        }

        /// <summary>
        /// Turns the id argument into a list. If it contains a comma, the parts are split out and
        /// empty parts dropped with no format check, so 'a,,b,' gives ['a', 'b']. Without a comma,
        /// the whole string must parse as a Guid and is stored in its standard lowercase hyphenated
        /// form. Null or empty input gives an empty list.
        /// </summary>
        private List<string> FormateId(string id)
        {
            List<string> idList = new List<string>();
            if (!string.IsNullOrEmpty(id))
            {
                if (id.Contains(","))
                {
                    for (int i = 0; i < id.Split(',').Count(); i++)
                    {
                        if (id.Split(',')[i].ToString() != "")
                        {
                            idList.Add(id.Split(',')[i].ToString());
                        }
                    }
                }
                else
                {
                    Guid _id;
                    if (!Guid.TryParse(id, out _id))
                    {
                        throw new BybExecptionExt("请输入正确的用户ID");
                    }
                    idList.Add(_id.ToString());
                }

            }
            return idList;
        }

        /// <summary>
        /// Only WXPayType.AlipayApp moves money, through AliAppApiPlay.Transfer to the given
        /// account; WXXCX and every other type do nothing. An error response is raised as a
        /// BybExecptionExt carrying SubMsg, which aborts the caller's transaction.
        /// </summary>
        private void TodoExecute(int payType, string payee_account, string payee_real_name, decimal amount)
        {
            switch (payType)
            {
                case (int)WXPayType.AlipayApp:
                    //放款
                    var res = Garletix.Common.AliPay.app.AliAppApiPlay.Transfer(payee_account, payee_real_name, amount, "搬运帮", "转账到顺丰账户");
                    if (res.IsError)
                    {
                        throw new BybExecptionExt(res.SubMsg);
                    }
                    break;
                case (int)WXPayType.WXXCX:
                default: break;
            }
        }

        /// <summary>
        /// After the same existence and already-succeeded checks, marks each row DealFail with the
        /// current dealTime. Unlike actionType 6, it neither refunds the balance nor sends a
        /// message.
        /// </summary>
        private void TransFaildTODO(List<string> ids)
        {
            foreach (var item in ids)
            {
                var model = FirstOrDefault(@"where id=@0", item);
                if (model == null)
                {
                    throw new BybExecptionExt("请确认是否司机提现信息");
                }
                if (model.dealStatus == (int)TAWCDealStatus.DealSuccess && model.applyStatus == (int)TAWCApplyStatus.Agree)
                {
                    throw new BybExecptionExt("已经处理了该笔司机的提现申请");
                }
                var driver = new UserBusinessService().GetById(model.userId.ToString());
                if (driver == null)
                {
                    throw new BybExecptionExt("该司机不存在");
                }
                model.dealStatus = (int)TAWCDealStatus.DealFail;
                model.dealTime = DateTime.Now;
                Save(model);
            }
        }

        /// <summary>
        /// Refuses a failed transfer. For each id it returns the amount to the user's totalBalance
        /// and onBalance, records the reason in remark, messages the user and sets dealStatus to
        /// RefuseWC.
        /// </summary>
        private void TransFaildAfterTODO(List<string> ids, string error)
        {
            foreach (var item in ids)
            {
                var model = FirstOrDefault(@"where id=@0", item);
                if (model == null)
                {
                    throw new BybExecptionExt("请确认是否司机提现信息");
                }
                // The guard also refuses rows already at Disgree or RefuseWC, so a row that this
                // handler or TransNoPassAfterTODO has already refunded is turned away by both.
                if ((model.dealStatus == (int)TAWCDealStatus.DealSuccess && model.applyStatus == (int)TAWCApplyStatus.Agree) || model.applyStatus == (int)TAWCApplyStatus.Disgree || model.dealStatus == (int)TAWCDealStatus.RefuseWC)
                {
                    throw new BybExecptionExt("已经处理了该笔司机的提现申请");
                }
                var user = new UserBusinessService().GetById(model.userId.ToString());
                if (user == null)
                {
                    throw new BybExecptionExt("该司机不存在");
                }
                model.remark = "转账失败原因:" + error;

                //退回提现金额
                user.totalBalance += model.amount;
                // The whole amount goes back to onBalance. For example, a 100 withdrawal that took
                // 60 from onBalance and 40 from offBalance comes back as +100 on onBalance.
                user.onBalance += model.amount;

                new MessageService().AddMsg(new AddMsgInput
                {
                    Content = "您的提现转账失败，失败原因为：" + error,
                    Title = "您的提现转账失败",
                    MessageType = MessageType.ExtractCash,
                    UserId = user.id,
                    MsgGetType = MsgGetType.User,
                    SendType = MsgSendType.App,
                    OrderNo = "1"
                }, "");

                DbHelper.CurrentDb.Save(user);
                model.dealStatus = (int)TAWCDealStatus.RefuseWC;
                model.dealTime = DateTime.Now;

                Save(model);
            }
        }

        /// <summary>
        /// Rejects requests with the same guard as TransFaildAfterTODO. It refunds the amount to
        /// totalBalance and onBalance, messages the user with the reason and sets applyStatus to
        /// Disgree.
        /// </summary>
        private void TransNoPassAfterTODO(List<string> ids, string error)
        {
            foreach (var item in ids)
            {
                var model = FirstOrDefault(@"where id=@0", item);
                if (model == null)
                {
                    throw new BybExecptionExt("请确认是否司机提现信息");
                }
                if ((model.dealStatus == (int)TAWCDealStatus.DealSuccess && model.applyStatus == (int)TAWCApplyStatus.Agree) || model.applyStatus == (int)TAWCApplyStatus.Disgree || model.dealStatus == (int)TAWCDealStatus.RefuseWC)
                {
                    throw new BybExecptionExt("已经处理了该笔司机的提现申请");
                }
                var driver = new UserBusinessService().GetById(model.userId.ToString());
                if (driver == null)
                {
                    throw new BybExecptionExt("该司机不存在");
                }

                //退回提现金额
                driver.totalBalance += model.amount;
                driver.onBalance += model.amount;


                //发消息提醒
                new MessageService().AddMsg(new AddMsgInput
                {
                    Content = "您的提现已拒绝，拒绝理由为：" + error,
                    Title = "您的提现已拒绝",
                    MessageType = MessageType.ExtractCash,
                    UserId = driver.id,
                    MsgGetType = MsgGetType.User,
                    SendType = MsgSendType.App,
                    OrderNo = "1"
                }, "");

                DbHelper.CurrentDb.Save(driver);
                model.applyStatus = (int)TAWCApplyStatus.Disgree;
                model.dealTime = DateTime.Now;

                Save(model);
            }
        }

        /// <summary>
        /// Approves each request by setting applyStatus to Agree and updating dealTime. It refuses
        /// only rows already marked as succeeded, and it moves no money and changes no balance.
        /// </summary>
        private void TransPassAfterTODO(List<string> ids)
        {
            foreach (var item in ids)
            {
                var model = FirstOrDefault(@"where id=@0", item);
                if (model == null)
                {
                    throw new BybExecptionExt("请确认是否司机提现信息");
                }
                if (model.dealStatus == (int)TAWCDealStatus.DealSuccess && model.applyStatus == (int)TAWCApplyStatus.Agree)
                {
                    throw new BybExecptionExt("已经处理了该笔司机的提现申请");
                }
                var driver = new UserBusinessService().GetById(model.userId.ToString());
                if (driver == null)
                {
                    throw new BybExecptionExt("该司机不存在");
                }

                model.applyStatus = (int)TAWCApplyStatus.Agree;
                model.dealTime = DateTime.Now;
                Save(model);
            }
        }


        /// <summary>
        /// Maps an apply status code string to its label: '3' means rejected, '2' means agreed, and
        /// anything else means pending review.
        /// </summary>
        public string GetApplyName(string type)
        {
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
        /// Maps a deal status code string to its label: '2' means transferred, '3' means transfer
        /// failed, and '1' or anything else means not transferred.
        /// </summary>
        public string GetDealName(string type)
        {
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

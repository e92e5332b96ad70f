using Garletix.Common;
using Garletix.Common.AliPay.app;
using static Garletix.Common.DTEnums;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 合伙人提现
	/// </summary>
	public class PartnerWithdrawService : ServiceBase<PartnerWithdraw>
    {
        /// <summary>
        /// Static, so every instance shares it, and the balance checks and deductions of concurrent
        /// requests in this process run one at a time. A C# lock is re-entrant on the same thread,
        /// so AddWithdrawShiShi can call DoWithdrawSelf, which locks again, without blocking
        /// itself.
        /// </summary>
        private static object _lockobj = new object();

        /// <summary>
        /// Inserts the entity as given, with no balance check or status defaults.
        /// </summary>
        public void Add(PartnerWithdraw model)
        {
            this.Insert(model);
        }

        /// <summary>
        /// Writes every mapped column of the entity back through the base Update.
        /// </summary>
        public void Modify(PartnerWithdraw model)
        {
            this.Update(model);
        }

        /// <summary>
        /// 更新部分字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // The argument is pasted right after "set", so callers supply the assignments
            // themselves and add any where clause they need. An empty argument becomes the text "
            // 1=1 ".
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format("update [PartnerWithdraw] set {0}", strWhere);
            int result = Execute(sql);
            // True when at least one row was changed.
            return result > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            // Any exception from Delete is swallowed and reported as false. True only means Delete
            // did not throw, not that a row with that id existed.
            try
            {
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 获得模块数据实体列表
        /// </summary>
        public Page<PartnerWithdraw> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // "1=1" lets every later filter start with AND, whether or not an earlier one was
            // added.
            string strwhere = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                // Parameter index. It only advances when a filter is actually added, so the @n
                // placeholders stay in step with the positions in args.
                int la = 0;
                foreach (var condition in conditions)
                {
                    var filed = condition.Key.ToLower();
                    switch (filed)
                    {
                        default:
                            // Keys with empty values are skipped, and only keys that look like
                            // plain column names reach the SQL text. For example, {name:"li",
                            // tel:""} yields " WHERE 1=1  AND name like '%'+@0+'%' " with args
                            // ["li"].
                            if (!string.IsNullOrEmpty(condition.Value) && IsSafeColumn(condition.Key))
                            {
                                // The key is written into the SQL as given, with its original
                                // case, while the value only travels as a parameter.
                                strwhere += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, la);
                                la++;
                                args.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended verbatim, so it must carry its own "order by" keyword or be
            // empty.
            strwhere += orderby;
            return DbHelper.CurrentDb.Page<PartnerWithdraw>(pageIndex, pageSize, strwhere, args.ToArray());
        }

        /// <summary>
        /// 获取指定数量的列表
        /// </summary>
        /// <param name="where"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<PartnerWithdraw> GetTopList(int count, string @where, string orderBy)
        {
            // With no filter this becomes "where  1=1 ", and with no order it sorts by id
            // descending.
            @where = string.IsNullOrEmpty(@where) ? " 1=1 " : @where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count is formatted into TOP as a number, while where and orderBy go into the SQL
            // text unchanged.
            var sql = string.Format("select top {0} * from [PartnerWithdraw] where {1} order by {2}", count, where, orderBy);
            return Query<PartnerWithdraw>(sql).ToList();
        }

        /// <summary>
        /// 用户申请提现
        /// </summary>
        /// <param name="input"></param>
        public void AddWxWithdraw(AddWithdrawInput input, string wxminiopenid)
        {
            // The check-then-deduct sequence below must run under the lock, or two requests could
            // each pass the balance check against the same starting balance.
            lock (_lockobj)
            {
            var user = new UserPartnerService().GetById(input.UserId);

            //用户余额
            user = new UserPartnerService().GetById(input.UserId);
            // A locked account is refused before anything is written.
            if (user.isLock)
            {
                throw new BybExecptionExt("您的账户已冻结,暂不能提现,请联系客服");
            }
            if (string.IsNullOrEmpty(wxminiopenid))
            {
                throw new BybExecptionExt("微信小程序支付id不存在");
            }

            // The first check compares against the stored balance. The second recomputes the
            // available amount as total partner income minus the sum already paid out (rows with
            // both statuses at 2), and that second check is skipped when ConfigService.IsDev is
            // set.
            if (user.totalBalance < input.Amount)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }

            //合伙人总收入
            decimal getamount = new PartnerOrderService().GetPartnerTotalAmount(user.id.ToString());
            //合伙人已提现
            decimal amount = GetPartnerWithdraw(user.id.ToString());

            if (getamount - amount < input.Amount && !ConfigService.IsDev)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }

            //提现记录表
            var model = new PartnerWithdraw();
            // In dev mode the record and the transfer use a fixed 0.3, while the balance deduction
            // further down still uses input.Amount.
            decimal useramount = ConfigService.IsDev ? 0.3M : input.Amount;

            model.amount = useramount;
            model.bankName = "微信小程序";
            // The recipient's openid is stored in bankNo, so the row keeps the payee of this
            // transfer.
            model.bankNo = wxminiopenid;
            model.bankUser = user.bankName;
            model.userId = user.id;
            model.applyStatus = (int)PartnerApplyStatus.Wait;//待审核
            model.dealStatus = (int)PartnerDealStatus.Wait; //待转账
            model.createTime = DateTime.Now;
            model.remark = "小程序合伙人实时提现";
            model.totalBalance = user.totalBalance; //余额
            model.onAmount = user.onBalance;
            model.offAmount = 0;
            // Inserted before BeginTransaction, so an abort below does not remove the row. The
            // catch block relies on this to re-load the row by lastid and mark it failed.
            var obj = DbHelper.CurrentDb.Insert(model);
            DbHelper.CurrentDb.BeginTransaction();
            string result = "操作失败";
            // The insert's returned key, read as a Guid, is the handle used to re-load this same
            // row inside and after the transaction.
            var lastid = obj.ToString().ToGuid();
            try
            {
                // The deduction is saved before the transfer, so a failed transfer is undone by
                // the rollback in the catch. totalBalance drops by the full amount, while
                // onBalance is clamped at zero: onBalance 5 with amount 8 gives -3, which is
                // stored as 0.
                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                if (user.onBalance <= 0) user.onBalance = 0;
                DbHelper.CurrentDb.Save(user);

                var withdraw = FirstOrDefault("where id=@0", lastid);
                if (withdraw == null)
                {
                    throw new BybExecptionExt("请确认是否合伙人提现信息");
                }
                // A row that already has both statuses at Success is not paid again.
                if (withdraw.dealStatus == (int)PartnerDealStatus.Success && withdraw.applyStatus == (int)PartnerApplyStatus.Success)
                {
                    throw new BybExecptionExt("已经处理了该笔合伙人的提现申请");
                }
                // The partner trade number is "partneract" plus a generated order number. The
                // amount, the openid and the partner's name are passed as payee details, and the
                // mini-program app id, merchant id, secret and certificate path come from
                // configuration.
                var reput = WxPayAPI.WxAppApiPay.Transfer(
                "partneract" + Utils.GetOrderNumber(),
                 useramount,
                 wxminiopenid,
                 user.name,//收款人姓名
                 "搬运帮小程序活动提现",
                 ConfigService.SPBILL_CREATE_IP,//接入地址

                 ConfigService.ShipperMiniProgramWxPay_APPID,
                 ConfigService.ShipperMiniProgramWxPay_MchId,
                 ConfigService.ShipperMiniProgramWxPay_AppSecret,
                 ConfigService.WxMiniCertPath
                );
                // Anything other than a "SUCCESS" result code becomes an exception carrying
                // err_code_des. That exception leads to the rollback and to the failed status
                // below.
                if (reput["result_code"].ToString() != "SUCCESS")
                {
                    throw new BybExecptionExt(reput["err_code_des"].ToString());
                }
                // The gateway's payment number is kept as outTransNo on the row that is marked
                // successful.
                var index = reput["payment_no"].ToString();
                withdraw.applyStatus = (int)PartnerApplyStatus.Success;
                withdraw.dealStatus = (int)PartnerDealStatus.Success;
                withdraw.outTransNo = index;
                withdraw.dealTime = DateTime.Now;
                DbHelper.CurrentDb.Save(withdraw);
                result = "操作成功";
                // Commits the balance deduction and the status change together.
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                result = ex.Message;
                // The rollback restores the balance. The row itself survives because it was
                // inserted outside the transaction, so it is re-loaded and marked apply Wait /
                // deal Fail with a deal time, which keeps a record of the failed attempt.
                DbHelper.CurrentDb.AbortTransaction();
                if (lastid != Guid.Empty)
                {
                    var model2 = FirstOrDefault("where id=@0", lastid);
                    model2.applyStatus = (int)PartnerApplyStatus.Wait;
                    model2.dealStatus = (int)PartnerDealStatus.Fail;
                    model2.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(model2);
                }
                // The original message is appended after a fixed prefix and re-thrown to the
                // caller.
                throw new BybExecptionExt("提现失败" + ex.Message);
            }
            }
        }

        /// <summary>
        /// Moves a partner's balance into the wallet account with the same phone number. The target
        /// is a UserBusiness for LogisticsCompany and a UserWorker for Driver. Checks and row
        /// handling follow AddWxWithdraw, but there is no external transfer.
        /// </summary>
        public void WithdrawToBalance(AddWithdrawInput input, string userTel, int userType)
        {
            lock (_lockobj)
            {
            var user = new UserPartnerService().GetById(input.UserId);

            //用户余额
            user = new UserPartnerService().GetById(input.UserId);
            if (user.isLock)
            {
                throw new BybExecptionExt("您的账户已冻结,暂不能提现,请联系客服");
            }

            // The same two balance checks as AddWxWithdraw; the income-minus-withdrawn check is
            // skipped in dev mode.
            if (user.totalBalance < input.Amount)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }

            //合伙人总收入
            decimal getamount = new PartnerOrderService().GetPartnerTotalAmount(user.id.ToString());
            //合伙人已提现
            decimal amount = GetPartnerWithdraw(user.id.ToString());

            if (getamount - amount < input.Amount && !ConfigService.IsDev)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }

            //提现记录表
            var model = new PartnerWithdraw();

            // In dev mode the row records 0.3, while the wallet credit, the AccountLog and the
            // partner deduction below all use input.Amount.
            decimal useramount = ConfigService.IsDev ? 0.3M : input.Amount;

            model.amount = useramount;
            model.bankName = "app钱包";
            // The partner's phone number is stored as the destination, since that is the key used
            // to find the wallet account.
            model.bankNo = user.tel;
            model.bankUser = user.bankName;
            model.userId = user.id;
            model.applyStatus = (int)PartnerApplyStatus.Wait;//待审核
            model.dealStatus = (int)PartnerDealStatus.Wait; //待转账
            model.createTime = DateTime.Now;
            model.remark = "小程序合伙人实时提现";
            model.totalBalance = user.totalBalance; //余额
            model.onAmount = user.onBalance;
            model.offAmount = 0;
            // Inserted outside the transaction, as in AddWxWithdraw, so the catch can still mark
            // the row failed after a rollback.
            var obj = DbHelper.CurrentDb.Insert(model);
            DbHelper.CurrentDb.BeginTransaction();
            string result = "操作失败";
            var lastid = obj.ToString().ToGuid();
            try
            {
                //转账到app钱包
                var account = new AccountLog();
                account.id = Guid.NewGuid();
                account.createTime = DateTime.Now;
                account.fromUser = "自己";
                account.giveby = 1;
                account.orderNo = string.Empty;
                account.remark = "付款";
                account.type = 1;//1为收入，3为提现
                account.brokerage = 0;
                account.fromName = "自己";
                account.amount = input.Amount;
                account.parentId = user.id;
                account.parentName = user.name;
                account.userType = userType;
                account.outTransNo = string.Empty;

                //到达的目的账户
                if (userType == (int)UserTypeEnum.LogisticsCompany)
                {
                    var userB = new UserBusinessService().GetByTel(user.tel);
                    account.userId = userB.id;
                    account.onAmount = userB.onAmount;
                    account.offAmount = userB.offAmount;
                    account.totalBalance = userB.totalBalance;
                    userB.totalAmount += input.Amount;
                    userB.totalBalance += input.Amount;
                    userB.onBalance += input.Amount;
                    userB.onAmount += input.Amount;
                    DbHelper.CurrentDb.Update(userB);
                }
                else if (userType == (int)UserTypeEnum.Driver)
                {
                    var userW = new UserWorkerService().GetByTel(user.tel);
                    account.userId = userW.id;
                    account.onAmount = userW.onAmount;
                    account.offAmount = userW.offAmount;
                    account.totalBalance = userW.totalBalance;
                    userW.totalAmount += input.Amount;
                    userW.totalBalance += input.Amount;
                    userW.onBalance += input.Amount;
                    userW.onAmount += input.Amount;
                    DbHelper.CurrentDb.Update(userW);
                }

                // Inserted for any userType, but userId and the balance snapshot are only filled
                // in the two branches above.
                DbHelper.CurrentDb.Insert(account);

                // The partner's deduction follows the credit, with onBalance clamped at zero as in
                // the other paths.
                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                if (user.onBalance <= 0) user.onBalance = 0;
                DbHelper.CurrentDb.Save(user);



                var withdraw = FirstOrDefault("where id=@0", lastid);
                if (withdraw == null)
                {
                    throw new BybExecptionExt("请确认是否合伙人提现信息");
                }
                // A row with both statuses already at Success is refused. The throw rolls back the
                // credit and the deduction made above.
                if (withdraw.dealStatus == (int)PartnerDealStatus.Success && withdraw.applyStatus == (int)PartnerApplyStatus.Success)
                {
                    throw new BybExecptionExt("已经处理了该笔合伙人的提现申请");
                }

                withdraw.applyStatus = (int)PartnerApplyStatus.Success;
                withdraw.dealStatus = (int)PartnerDealStatus.Success;
                // No external transfer takes place, so there is no gateway number to store.
                withdraw.outTransNo = string.Empty;
                withdraw.dealTime = DateTime.Now;
                DbHelper.CurrentDb.Save(withdraw);
                result = "操作成功";
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                result = ex.Message;
                // The rollback undoes the wallet credit, the log entry and the deduction. The
                // separately inserted row is then marked apply Wait / deal Fail.
                DbHelper.CurrentDb.AbortTransaction();
                if (lastid != Guid.Empty)
                {
                    var model2 = FirstOrDefault("where id=@0", lastid);
                    model2.applyStatus = (int)PartnerApplyStatus.Wait;
                    model2.dealStatus = (int)PartnerDealStatus.Fail;
                    model2.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(model2);
                }
                throw new BybExecptionExt("提现失败" + ex.Message);
            }
            }
        }

        /// <summary>
        /// Instant Alipay withdrawal. Validate does the checks, then the row is inserted, the
        /// balance is deducted, and DoWithdrawSelf pays and settles the row inside this method's
        /// transaction.
        /// </summary>
        public void AddWithdrawShiShi(AddWithdrawInput input)
        {
            lock (_lockobj)
            {
            // Validate reloads the partner through its out parameter and replaces this value.
            var user = new UserPartnerService().GetById(input.UserId);

            //用户余额
            Validate(input, out user, out var bank);

            //操作记录表
            var model = new PartnerWithdraw();
            model.amount = input.Amount;
            model.bankName = "支付宝";
            // Payee details come from the partner's saved account number and name, which Validate
            // requires to be non-empty.
            model.bankNo = user.bankNo;
            model.bankUser = user.bankName;
            model.userId = user.id;
            model.applyStatus = (int)PartnerApplyStatus.Wait;//待审核
            model.dealStatus = (int)PartnerDealStatus.Wait; //待转账
            model.createTime = DateTime.Now;
            model.remark = "实时提现";
            model.totalBalance = user.totalBalance; //余额
            model.onAmount = user.onBalance;
            model.offAmount = 0;
            // Inserted before the transaction begins, so DoWithdrawSelf can find it by id and so
            // it survives a rollback.
            var obj = DbHelper.CurrentDb.Insert(model);

            DbHelper.CurrentDb.BeginTransaction();
            string result = "操作失败";
            var lastid = obj.ToString().ToGuid();
            try
            {
                // Deducted before the payout, so a failure in DoWithdrawSelf that reaches the
                // catch also undoes the deduction.
                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                if (user.onBalance <= 0) user.onBalance = 0;
                DbHelper.CurrentDb.Save(user);

                new PartnerWithdrawService().DoWithdrawSelf(lastid, (int)PartnerApplyStatus.Success, (int)PartnerDealStatus.Success, string.Empty);

                result = "操作成功";
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                result = ex.Message;
                DbHelper.CurrentDb.AbortTransaction();
                if (lastid != Guid.Empty)
                {
                    // Reached only when DoWithdrawSelf or the save above threw. With deal set to
                    // Fail, DoWithdrawSelf makes no transfer and only records the statuses on the
                    // row.
                    new PartnerWithdrawService().DoWithdrawSelf(lastid, (int)PartnerApplyStatus.Success, (int)PartnerDealStatus.Fail, string.Empty);
                }
                throw new BybExecptionExt("提现失败" + ex.Message);
            }
            }
        }

        /// <summary>
        /// 用户申请提现
        /// </summary>
        /// <param name="input"></param>
        public void AddWithdraw(AddWithdrawInput input)
        {
            // Records a request without paying it. The row stays apply Wait / deal Wait until a
            // settling method such as DoWithdrawSelf or DoWithdraw processes it by id.
            lock (_lockobj)
            {
            // Nothing else is checked here: no lock flag, no account details and no balance limit.
            var user = new UserPartnerService().GetById(input.UserId);
            try
            {
                // Unlike the instant paths, the insert happens inside the transaction, so a
                // failure removes both the row and the deduction.
                DbHelper.CurrentDb.BeginTransaction();
                //操作记录表
                var model = new PartnerWithdraw();
                model.amount = input.Amount;
                model.bankName = "支付宝";
                model.bankNo = user.bankNo;
                model.bankUser = user.bankName;
                model.userId = user.id;
                model.applyStatus = (int)PartnerApplyStatus.Wait;//待审核
                model.dealStatus = (int)PartnerDealStatus.Wait; //待转账
                model.createTime = DateTime.Now;
                model.totalBalance = user.totalBalance; //余额
                model.onAmount = user.onBalance;
                DbHelper.CurrentDb.Insert(model);

                // The requested amount is held back from the balance right away, with onBalance
                // clamped at zero.
                user.totalBalance = user.totalBalance - input.Amount;
                user.onBalance = user.onBalance - input.Amount;
                if (user.onBalance <= 0) user.onBalance = 0;
                DbHelper.CurrentDb.Save(user);

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                // The rollback leaves no row, and the error is re-thrown with the fixed prefix.
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("提现失败" + ex.Message);
            }
            }
        }

        /// <summary>
        /// 提现相关验证
        /// </summary>
        /// <param name="input"></param>
        private void Validate(AddWithdrawInput input, out UserPartner user, out UserBank bank)
        {

            //用户余额
            user = new UserPartnerService().GetById(input.UserId);
            // Refused when the account is locked, when the saved account number or name is empty,
            // or when the stored totalBalance is below the request.
            if (user.isLock)
            {
                throw new BybExecptionExt("您的账户已冻结,暂不能提现,请联系客服");
            }
            // Always an empty instance; nothing here fills it.
            bank = new UserBank();
            if (string.IsNullOrEmpty(user.bankNo) || string.IsNullOrEmpty(user.bankName))
            {
                throw new BybExecptionExt("支付宝帐号不存在");
            }

            if (user.totalBalance < input.Amount)
            {
                throw new BybExecptionExt("提现金额超过余额");
            }

            //合伙人总收入
            decimal getamount = new PartnerOrderService().GetPartnerTotalAmount(user.id.ToString());
            //合伙人已提现
            decimal amount = GetPartnerWithdraw(user.id.ToString());

            // The allowance is income plus 6 minus what has already been paid out. For example,
            // income 100 and paid 90 give 16, so a request of 16 passes and 17 throws.
            if (getamount + 6 - amount < input.Amount)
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
            // Inclusive bounds of the time-of-day comparison below, read from the local clock.
            TimeSpan s1 = new TimeSpan(6, 0, 0);
            TimeSpan s2 = new TimeSpan(22, 0, 0);
            TimeSpan now = DateTime.Now.TimeOfDay;
            if (s1 <= now && now <= s2)
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="query"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<V_Withdraw> Search(Int32 page, Int32 pageSize, Dictionary<string, string> query,String orderby)
        {

            Page<V_Withdraw> resultPage;
            // Queries the V_Withdraw view, starting from "1=1" so every filter can be added with
            // AND.
            var phrase = " SELECT * from V_Withdraw WHERE 1=1 ";
            var p = new List<object>();
            if (query.Count > 0)
            {
                int la = 0;
                foreach (var condition in query)
                {
                    var filed = condition.Key.ToLower();
                    switch (filed)
                    {
                        // Keys are matched case-insensitively. "star" and "end" bound createTime
                        // inclusively and are added even when their value is empty.
                        case "star":
                            phrase += string.Format(" AND createTime>=@{0}", la);
                            la++;
                            p.Add(condition.Value);
                            break;
                        case "end":
                            phrase += string.Format(" AND createTime<=@{0}", la);
                            la++;
                            p.Add(condition.Value);
                            break;

                        default:
                            // Other keys become LIKE filters only when the value is non-empty and
                            // the key passes IsSafeColumn. A shared counter keeps the @n indexes
                            // in step with p.
                            if (!string.IsNullOrEmpty(condition.Value) && IsSafeColumn(condition.Key))
                            {
                                phrase += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, la);
                                la++;
                                p.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            // Appended verbatim, as in Page.
            phrase += orderby;
            resultPage = DbHelper.CurrentDb.Page<V_Withdraw>(page, pageSize, phrase, p.ToArray());
            return resultPage;
        }

        /// <summary>
        /// 获取司机提现
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Page<V_Withdraw> GetDriverWithdraw(Int32 page, Int32 pageSize,string userId)
        {
            Page<V_Withdraw> resultPage;
            // Every V_Withdraw row for one user, newest first, one page at a time.
            var phrase = "SELECT * from V_Withdraw WHERE userId=@0 ORDER BY createTime DESC";
            resultPage = DbHelper.CurrentDb.Page<V_Withdraw>(page, pageSize, phrase, userId);
            return resultPage;
        }

        /// <summary>
        /// 分页获取合伙人的提现记录
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Page<PartnerWithdraw> GetPartnerWithdraw(Int32 page, Int32 pageSize, string userId)
        {
            Page<PartnerWithdraw> resultPage;
            // Only rows with dealStatus 2 are listed, whatever their applyStatus.
            var phrase = "SELECT * from PartnerWithdraw WHERE userId=@0 and dealStatus=2 ORDER BY createTime DESC";
            resultPage = DbHelper.CurrentDb.Page<PartnerWithdraw>(page, pageSize, phrase, userId);
            return resultPage;
        }

        //获取合伙人已提现金额
        public decimal PartnerWithdrawAmount(string workerId)
        {
            // Sums rows by dealStatus alone. GetPartnerWithdraw(string) also requires applystatus
            // 2, so the two totals can differ.
            string sql = "SELECT sum(amount) FROM dbo.[PartnerWithdraw] where dealstatus=2 and userid=@0";
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, workerId);
        }

        /// <summary>
        /// 获取最近20笔的合伙人的提现记录
        /// </summary>
        /// <returns></returns>
        public List<PartnerWithdraw> GetPartnerWithdrawList()
        {
            // The 20 newest rows across all users, by createTime.
            string sql = "SELECT top 20 * from PartnerWithdraw  ORDER BY createTime DESC";
            return Query<PartnerWithdraw>(sql).ToList();
        }
        /// <summary>
        /// 获取今日司机提现
        /// </summary>
        /// <returns></returns>
        public V_Withdraw GetDriverWithdraw(string userId, string date)
        {
            var sbr = new StringBuilder();
            // Returns the first row for the user that, on or after the given date, is either still
            // waiting (1/1, by createTime), approved and paid (2/2, by dealTime), or approved but
            // unpaid (2/1, by dealTime). It returns null when none matches.
            sbr.Append("SELECT * FROM  V_Withdraw WHERE userId=@0 AND");
            sbr.Append("((applyStatus=1 AND dealStatus=1 AND createTime>=@1)");
            sbr.Append(" OR (applyStatus=2 AND dealStatus=2 AND dealTime>=@1)");
            sbr.Append(" OR (applyStatus =2 AND dealStatus=1 AND dealTime>=@1))");
            var model = DbHelper.CurrentDb.FirstOrDefault<V_Withdraw>(sbr.ToString(), userId, date);
            return model;
        }
        public V_Withdraw GetWorkerWithdraw(string userId, string date)
        {
            var sbr = new StringBuilder();
            sbr.Append("SELECT  t1.id, t1.userId, t1.amount, t1.bankName, t1.bankNo, t1.bankUser, t1.createTime, t1.dealTime, t1.applyStatus, t1.dealStatus, ");
            // Same three status windows as GetDriverWithdraw, but it reads the Withdraw table
            // joined to UserWorker for name and tel and maps the result into V_Withdraw.
            sbr.Append("t1.remark, t1.totalBalance, t1.onAmount, t1.offAmount, t2.name, t2.tel FROM         dbo.Withdraw AS t1 INNER JOIN dbo.[UserWorker] AS t2 ON t1.userId = t2.id where t1.userId=@0 and ");
            sbr.Append("((t1.applyStatus=1 AND t1.dealStatus=1 AND t1.createTime>=@1)");
            sbr.Append(" OR (t1.applyStatus=2 AND t1.dealStatus=2 AND t1.dealTime>=@1)");
            sbr.Append("  OR (t1.applyStatus =2 AND t1.dealStatus=1 AND t1.dealTime>=@1))");
            var model = DbHelper.CurrentDb.FirstOrDefault<V_Withdraw>(sbr.ToString(), userId, date);
            return model;
        }
        /// <summary>
        /// 获取某合伙人已提现金额
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public decimal GetPartnerWithdraw(string userId)
        {
            // The paid-out total used by the balance checks in the withdrawal methods. Only rows
            // with both statuses at 2 count, so waiting or failed rows do not reduce the amount
            // available.
            string sql = "SELECT sum(amount) from PartnerWithdraw WHERE userId=@0 and applystatus=2 and dealstatus=2";
            var model = DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userId);
            return model;
        }
        /// <summary>
        /// 统计金额
        /// </summary>
        /// <param name="query"></param>
        /// <param name="type">1已完成金额 2 待处理金额</param>
        /// <returns></returns>
        public decimal GetWithdrawByType(Dictionary<string, string> query, Int32 type)
        {

            // Type 1 adds both statuses = 2. Type 2 adds both statuses != 2, which leaves out rows
            // where only one of them is 2. Any other type adds no status filter.
            var phrase = " SELECT SUM(amount) from V_Withdraw WHERE 1=1 ";
            switch (type)
            {
                case 1:
                    phrase += " AND (applyStatus =2 AND dealStatus =2) ";
                    break;
                case 2:
                    phrase += " AND (applyStatus !=2 AND dealStatus !=2) ";
                    break;
            }
            var p = new List<object>();
            if (query.Count > 0)
            {
                int la = 0;
                foreach (var condition in query)
                {
                    var filed = condition.Key.ToLower();
                    switch (filed)
                    {
                        // Unlike the default case, "name" is added even with an empty value;
                        // '%'+''+'%' then matches every non-null name.
                        case "name":
                            phrase += string.Format(" AND name like '%'+@{0}+'%'", la);
                            la++;
                            p.Add(condition.Value);
                            break;
                        case "star":
                            phrase += string.Format(" AND createTime>=@{0}", la);
                            la++;
                            p.Add(condition.Value);
                            break;
                        case "end":
                            phrase += string.Format(" AND createTime<=@{0}", la);
                            la++;
                            p.Add(condition.Value);
                            break;

                        default:
                            if (!string.IsNullOrEmpty(condition.Value) && IsSafeColumn(condition.Key))
                            {
                                phrase += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, la);
                                la++;
                                p.Add(condition.Value);
                            }
                            break;
                    }
                }
            }

            // Sums the same view and filters that Search uses, but returns one decimal instead of
            // a page.
            var result = DbHelper.CurrentDb.ExecuteScalar<decimal>(phrase, p.ToArray());
            return result;
        }
        
        /// <summary>
        /// 合伙人提现审核
        /// </summary>
        /// <param name="id"></param>
        public void DoWithdrawSelf(Guid id, Int32 apply, Int32 deal, string str)
        {
            bool transferred = false;
            //申请状态修改
            try
            {
                lock (_lockobj)
                {
                    //是否已处理
                    var model = FirstOrDefault("where id=@0", id);
                    if (model == null)
                    {
                        throw new BybExecptionExt("请确认是否合伙人提现信息");
                    }
                    // A row with both statuses at Success is not paid twice. This check and the
                    // later status save run under the same lock.
                    if (model.dealStatus == (int)DealStatus.Success && model.applyStatus == (int)ApplyStatus.Success)
                    {
                        throw new BybExecptionExt("已经处理了该笔合伙人的提现申请");
                    }
                    var wf = new UserPartnerService().GetById(model.userId.ToString());
                    if (wf == null)
                    {
                        throw new BybExecptionExt("该合伙人不存在");
                    }
                    // Opened only after the lookups, so a missing row or partner throws with
                    // nothing to roll back.
                    DbHelper.CurrentDb.BeginTransaction();
                    if (ConfigService.IsDev)
                    {
                        // In dev mode the amount on the loaded row is overwritten with 0.1, and
                        // that value is logged, transferred and saved back with the row.
                        model.amount = 0.1M;
                    }

                    // Only a Success deal moves money. Any other deal value just stores the given
                    // apply/deal statuses, which is how the failure path of AddWithdrawShiShi
                    // marks a row Fail.
                    if (deal == (int)DealStatus.Success)
                    {

                        //提现到账
                        var account = new AccountLog();
                        account.amount = model.amount;
                        account.brokerage = 0;
                        account.createTime = DateTime.Now;
                        account.fromName = "自己";
                        // The masked account number is joined after the bank name to describe
                        // where the money went.
                        account.fromUser = model.bankName + Utils.ReplaceToNewChar(model.bankNo);
                        account.giveby = (int)GiveType.Withdraw;
                        account.offAmount = 0;
                        account.onAmount = 0;
                        account.totalBalance = wf.totalBalance;
                        account.type = (int)AccountType.Withdraw;
                        account.userId = wf.id;
                        account.parentId = wf.id;
                        account.parentName = wf.name;
                        account.userType = (int)UserTypeEnum.Partner;
                        // The withdrawal log entry is saved before the transfer, so a failing
                        // transfer rolls it back with the transaction.
                        DbHelper.CurrentDb.Save(account);

                        // Throws if Alipay rejects the payout or returns no OutBizNo. In that case
                        // transferred stays false and everything is aborted.
                        TodoExecute(account, model);
                        transferred = true;

                        //发送短信通知
                        Garletix.Common.Sms.Aliyu.SendMsg(wf.tel, wf.name, model.amount.ToString());
                    }
                    // The caller's apply and deal values are stored as given, together with the
                    // current time.
                    model.applyStatus = apply;
                    model.dealStatus = deal;
                    model.dealTime = DateTime.Now;
                    DbHelper.CurrentDb.Save(model);
                    DbHelper.CurrentDb.CompleteTransaction();
                }
            }
            catch (Exception ex)
            {
                // An exception after the transfer does not roll back or re-throw. The statuses are
                // written with a direct update and the open transaction is committed.
                if (transferred)
                {
                    // The money has gone out: what was saved stays and the withdrawal is marked
                    // done, so it is not paid a second time. The failed step is only logged, since
                    // the calling withdrawal would roll the payout's records back on an exception.
                    WxPayAPI.Log.Error(this.GetType().ToString(), "提现转账后异常：" + ex.Message);
                    DbHelper.CurrentDb.Execute("update [PartnerWithdraw] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
                    DbHelper.CurrentDb.CompleteTransaction();
                    return;
                }
                // Before any transfer, the whole transaction is undone and the exception is passed
                // on, so callers such as AddWithdrawShiShi can roll back their own changes.
                DbHelper.CurrentDb.AbortTransaction();
                throw ex;
            }
        }

        /// <summary>
        /// 司机提现审核
        /// </summary>
        /// <param name="id"></param>
        public void DoWithdraw(Guid id, Int32 apply, Int32 deal, string str)
        {
            // Same role as in DoWithdrawSelf: it records that money has already left, so the catch
            // must not roll back.
            bool transferred = false;
            //申请状态修改
            try
            {
                lock (_lockobj)
                {
                    //是否已处理
                    var model = FirstOrDefault("where id=@0", id);
                    if (model == null)
                    {
                        throw new BybExecptionExt("请确认是否司机提现信息");
                    }
                    // Refused when already paid (both Success), already rejected (apply 3), or
                    // when an earlier failed transfer left a remark starting with "转账失败原因:". Any
                    // of these would otherwise refund or pay a second time.
                    if ((model.dealStatus == (int)DealStatus.Success && model.applyStatus == (int)ApplyStatus.Success)
                        || model.applyStatus == 3
                        || (model.remark != null && model.remark.StartsWith("转账失败原因:")))
                    {
                        throw new BybExecptionExt("已经处理了该笔司机的提现申请");
                    }
                    // The owner is loaded as a UserPartner, and its balance is the one refunded
                    // below.
                    var wf = new UserPartnerService().GetById(model.userId.ToString());
                    if (wf == null)
                    {
                        throw new BybExecptionExt("该司机不存在");
                    }
                    DbHelper.CurrentDb.BeginTransaction();
                    if (ConfigService.IsDev)
                    {
                        model.amount = 0.1M;
                    }
                    #region
                    //记录操作日志
                    try
                    {
                        // The audit note names the current manager and the new statuses, with str
                        // appended for apply 3 or deal 3. Any error in this block is swallowed so
                        // the audit step never stops the settlement.
                        var userName = ManagerUtils.GetCurrentUser().real_name;
                        if (!string.IsNullOrEmpty(userName))
                        {
                            //获取
                            var manager = AppService.ManagerService.GetModel(userName);
                            if (manager != null && wf != null)
                            {
                                var stb = new StringBuilder();
                                stb.AppendFormat("用户:{0} 将司机 {1} 的申请提现信息：\r\n", manager.user_name, wf.name + "_" + wf.tel);
                                stb.AppendFormat("审核状态改为:{0} ,处理状态修改为: {1}", apply == 3 ? GetApplyName(apply.ToString()) + str : GetApplyName(apply.ToString()), deal == 3 ? GetDealName(deal.ToString()) + str : GetDealName(deal.ToString()));
                                AppService.ManagerLogService.Add(manager.id, manager.user_name, ActionEnum.Modify.ToString(), stb.ToString());

                            }
                        }
                    }
                    catch (Exception)
                    { }
                    #endregion

                    // Pays out exactly as DoWithdrawSelf does, except that the log entry is tagged
                    // with the LogisticsCompany user type.
                    if (deal == (int)DealStatus.Success)
                    {

                        //提现到账
                        var account = new AccountLog();
                        account.amount = model.amount;
                        account.brokerage = 0;
                        account.createTime = DateTime.Now;
                        account.fromName = "自己";
                        account.fromUser = model.bankName + Utils.ReplaceToNewChar(model.bankNo);
                        account.giveby = (int)GiveType.Withdraw;
                        account.totalBalance = wf.totalBalance;
                        account.type = (int)AccountType.Withdraw;
                        account.userId = wf.id;
                        account.parentId = wf.id;
                        account.parentName = wf.name;
                        account.userType = (int)UserTypeEnum.LogisticsCompany;
                        DbHelper.CurrentDb.Save(account);

                        TodoExecute(account, model);
                        transferred = true;

                        //发送短信通知
                        Garletix.Common.Sms.Aliyu.SendMsg(wf.tel, wf.name, model.amount.ToString());
                    }
                    // The two refund branches exclude each other, so the amount is returned to the
                    // balance at most once. apply 3 with deal 3 and a reason takes only the second
                    // branch; apply 3 with any other deal, or without a reason, takes only this
                    // one.
                    if (apply == 3 && (deal != 3 || string.IsNullOrEmpty(str)))
                    {
                        wf.totalBalance += model.amount;
                        wf.onBalance += model.amount;
                        DbHelper.CurrentDb.Save(wf);
                    }
                    if (deal == 3 && !string.IsNullOrEmpty(str))
                    {
                        // A failed transfer with a reason stores the reason in remark, refunds the
                        // amount and saves the deal status as 4 instead of 3. The remark prefix
                        // then blocks this row from being processed again.
                        model.remark = "转账失败原因:" + str;
                        wf.totalBalance += model.amount;
                        wf.onBalance += model.amount;
                        DbHelper.CurrentDb.Save(wf);
                        deal = 4;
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
                // Unlike DoWithdrawSelf, the exception is re-thrown even after the statuses are
                // saved and committed, so the caller still sees the failure.
                if (transferred)
                {
                    // The money has gone out: what was saved stays and the withdrawal is marked
                    // done, so processing it again does not pay a second time.
                    DbHelper.CurrentDb.Execute("update [PartnerWithdraw] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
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
        /// 执行转账
        /// </summary>
        private void TodoExecute(AccountLog accountLog, PartnerWithdraw model)
        {
            // Only the "支付宝" bank name triggers a transfer. "微信" and any other value, including
            // the names the instant WeChat and wallet paths write, return without paying.
            switch (model.bankName)
            {
                case "支付宝":
                    // Sends the log's amount, which may be the dev override, to the saved account
                    // number and name.
                    var result = AliAppApiPlay.Transfer(model.bankNo, model.bankUser, accountLog.amount, "搬运帮", "转账到用户");
                    if (result.IsError == true)
                    {
                        throw new BybExecptionExt(result.SubMsg);
                    }
                    // Both a reported error and a missing OutBizNo throw. Either way the caller
                    // never sets transferred and aborts.
                    if (string.IsNullOrEmpty(result?.OutBizNo))
                    {
                        throw new BybExecptionExt(result?.SubMsg);
                    }
                    // The Alipay reference is saved on the row right away. The caller later saves
                    // the same instance again with the final statuses.
                    model.outTransNo = result?.OutBizNo;
                    this.Save(model);
                    break;
                case "微信":
                    break;
            }
        }

        /// <summary>
        /// 字段名是否合法
        /// </summary>
        private static bool IsSafeColumn(string name)
        {
            // Accepts only a letter or underscore followed by letters, digits, underscores or
            // dots, such as "name" or "t1.tel". Keys with spaces, quotes or operators are dropped
            // from the filters.
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_\.]*$");
        }

        #region 枚举说明
        /// <summary>
        /// Maps the apply code as a string to the label used in DoWithdraw's audit note. Any code
        /// other than "3" or "2" gets the waiting label.
        /// </summary>
        private string GetApplyName(string type)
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
        /// Maps the deal code for the same note. "1" and unknown codes share one label, and 4 has
        /// no case of its own.
        /// </summary>
        private string GetDealName(string type)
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
        #endregion
    }
}

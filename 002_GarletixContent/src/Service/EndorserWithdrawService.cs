/*
 * Handles endorser withdrawals. AddWithdraw validates a request, records it as pending and deducts
 * the amount from the endorser's balance in one transaction. DoWithdraw later applies an
 * administrator's decision: it logs the decision, writes an account record and starts an Alipay
 * transfer on completion, and returns the balance on refusal or transfer failure. Both methods do
 * their checks and writes under the shared static lock, so within one process a balance check and
 * its deduction or refund cannot interleave with another request. Search and the GetDriverWithdraw
 * overloads read the V_EndorserWithdraw view, and the name helpers turn status codes into log
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Content.Dto;
using Aop.Api.Response;
using static Garletix.Common.DTEnums;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 代言人提现
	/// </summary>
	public class EndorserWithdrawService : ServiceBase<EndorserWithdraw>
	{

		/// <summary>
		/// AddWithdraw and DoWithdraw share this lock. Because it is static, it serialises them
		/// across all instances of this service, but only within one process.
		/// </summary>
		private static object _lockobj = new object();

		/// <summary>
		///  代言人申请提现
		/// </summary>
		/// <returns></returns>
		public void AddWithdraw(AddWithdrawInput input)
		{
			Endorser user;//代言人信息
			UserBank bank;//银行卡信息
			// Validation runs inside the lock so the balance read in Validate is still current
			// when it is deducted. Checking outside the lock would let two requests both pass
			// against the same balance.
			lock (_lockobj)
			{
			Validate(input, out user, out bank);
			try
			{
				DbHelper.CurrentDb.BeginTransaction();
				// totalBalance and onAmount capture the endorser before the deduction, so the
				// record shows the balance the request was made against.
				EndorserWithdraw endorserWithdraw = new EndorserWithdraw()
				{
					amount = input.Amount,
					bankName = bank.bankName,
					bankNo = bank.bankNo,
					bankUser = bank.userName,
					userId = user.id,
					applyStatus = (int)DTEnums.BondWithdrawStatus.Waiting,
					dealStatus = (int)DTEnums.BondDealStatus.Waiting,
					createTime = DateTime.Now,
					totalBalance = user.totalBalance,
					onAmount = user.totalAmount
				};
				DbHelper.CurrentDb.Insert(endorserWithdraw);
				// The money is held back as soon as the request is made. DoWithdraw adds it back
				// if the request is refused or the transfer fails.
				user.totalBalance -= input.Amount;
				DbHelper.CurrentDb.Save(user);
				DbHelper.CurrentDb.CompleteTransaction();
			}
			catch (Exception e)
			{
				// This rolls back both the insert and the balance change. The original message is
				// appended to the new exception's text.
				DbHelper.CurrentDb.AbortTransaction();
				throw new BybExecptionExt("提现失败" + e.Message);
			}
			}
		}

		/// <summary>
		/// Fills user and bank for AddWithdraw and throws BybExecptionExt when any rule fails, so a
		/// normal return means the request may go ahead.
		/// </summary>
		private void Validate(AddWithdrawInput input, out Endorser user, out UserBank bank)
		{
			user = new EndorserService().GetModel(input.UserId.ToGuid());
			bank = new UserBank();
			// An empty Guid BankId means no account was chosen, so one is looked up from the
			// endorser's stored accounts. Otherwise the given account is loaded by id.
			if (string.IsNullOrWhiteSpace(input.BankId.ToString()) || Guid.Empty.Equals(input.BankId))
			{
				var lstBank = new UserBankService().GetAliPayList(user.id.ToString(), (int)DTEnums.BankType.AliPay);
				if (lstBank.Any())
				{
					foreach (var item in lstBank)
					{
						if (item.type == (int)DTEnums.BankType.WeixinPay)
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
			if (bank == null)
			{
				throw new BybExecptionExt("支付宝帐号不存在");
			}
			// Rejects an account that belongs to another user, so passing someone else's account
			// id fails here.
			if (bank.userId != user.id)
			{
				throw new BybExecptionExt("支付宝帐号不存在");
			}
			// The minimum withdrawal is 10, so 9.99 fails. The balance check only rejects amounts
			// greater than the balance, so withdrawing exactly the full balance is allowed.
			if (input.Amount < 10)
			{
				throw new BybExecptionExt("提现金额最低为10元");
			}
			if (user.totalBalance < input.Amount)
			{
				throw new BybExecptionExt("提现金额超过余额");
			}
		}

		private bool IsWorkDate()
		{
			if (DateTime.Now.TimeOfDay >= new TimeSpan(6, 00, 0) && DateTime.Now.TimeOfDay <= new TimeSpan(22, 00, 0))
			{
				return true;
			}
			return true;
		}

		/// <summary>
		/// 分页查询
		/// </summary>
		/// <param name="page">页</param>
		/// <param name="pageSize">每页数量</param>
		/// <param name="query">查询字典</param>
		/// <param name="orderby">排序条件</param>
		/// <returns></returns>
		public Page<V_EndorserWithdraw> Search(int page, int pageSize, Dictionary<string, string> query, string orderby)
		{
			// WHERE 1=1 lets every filter be appended the same way, with a leading AND.
			string sql = " SELECT * from V_EndorserWithdraw WHERE 1=1 ";
			List<object> parm = new List<object>();
			if (query.Count > 0)
			{
				// index numbers the @ placeholders in step with parm, so the nth value added binds
				// to @(n-1). For example, query {star, name} gives createTime>=@0 and name like
				// ...@1.
				int index = 0;
				foreach (var item in query)
				{
					switch (item.Key.ToLower())
					{
						case "star":
							sql += string.Format(" AND createTime>=@{0}", index);
							index++;
							parm.Add(item.Value);
							break;
						case "end":
							sql += string.Format(" AND createTime<=@{0}", index);
							index++;
							parm.Add(item.Value);
							break;
						default:
							// Keys other than star and end are written into the SQL text as column
							// names, so only identifier-shaped keys are accepted. Empty values add
							// no filter, and the value itself is bound as a parameter and matched
							// anywhere in the column.
							if (!string.IsNullOrEmpty(item.Value) && System.Text.RegularExpressions.Regex.IsMatch(item.Key, "^[A-Za-z_][A-Za-z0-9_]*$"))
							{
								sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
								index++;
								parm.Add(item.Value);
							}
							break;
					}
				}

			}
			// orderby is appended as given, so the caller must supply the whole clause, including
			// ORDER BY.
			sql += orderby;
			return DbHelper.CurrentDb.Page<V_EndorserWithdraw>(page, pageSize, sql, parm.ToArray());
		}
		/// <summary>
		/// 获取司机提现信息
		/// </summary>
		/// <param name="page"></param>
		/// <param name="pageSize"></param>
		/// <param name="userId"></param>
		/// <returns></returns>
		public Page<V_EndorserWithdraw> GetDriverWithdraw(int page, int pageSize, string userId)
		{
			string sql = "SELECT * from V_EndorserWithdraw WHERE userId=@0";
			return DbHelper.CurrentDb.Page<V_EndorserWithdraw>(page, pageSize, sql, userId);
		}
		/// <summary>
		/// 获取司机某个日期的提现记录
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		public V_EndorserWithdraw GetDriverWithdraw(string userId, string date)
		{
			// Matches records whose (applyStatus, dealStatus) pair is (1,1), (2,2) or (2,1) and
			// whose dealTime is on or after date. Returns null when none match, and the query
			// gives no ordering among several matches.
			string sql = "SELECT * FROM  V_EndorserWithdraw WHERE userId=@0 AND ((applyStatus=1 AND dealStatus=1) OR (applyStatus=2 AND dealStatus=2) OR(applyStatus =2 AND dealStatus=1)) AND dealTime>=@1";
			return DbHelper.CurrentDb.FirstOrDefault<V_EndorserWithdraw>(sql, userId, date);
		}
		/// <summary>
		/// 提现操作
		/// </summary>
		/// <param name="id"></param>
		/// <param name="apply"></param>
		/// <param name="deal"></param>
		/// <param name="c"></param>
		public void DoWithdraw(Guid id, int apply, int deal, string c)
		{
			try
			{
				lock (_lockobj)
				{
					var model = FirstOrDefault("where id=@0", id);
					if (model == null)
					{
						throw new BybExecptionExt("请确认是代言人提现信息");
					}
					// A request counts as settled if it was agreed and finished, was refused, or
					// already carries the transfer-failure remark set below. Processing any of
					// these again would pay out or refund twice.
					if ((model.dealStatus == (int)DTEnums.BondDealStatus.Finish && model.applyStatus == (int)DTEnums.BondWithdrawStatus.Agree)
						|| model.applyStatus == (int)DTEnums.BondWithdrawStatus.Refuse
						|| (model.remark != null && model.remark.StartsWith("转账失败原因:")))
					{
						throw new BybExecptionExt("已经处理了该笔代言人的提现申请");
					}
					var endorser = new EndorserService().GetModel(model.userId);
					if (endorser == null)
					{
						throw new BybExecptionExt("该代言人不存在");
					}
					DbHelper.CurrentDb.BeginTransaction();
					#region 管理员日志
					// In dev configuration the amount is forced to 0.1 before logging, transfer
					// and saving, so 0.1 is also what gets stored on the record.
					if (ConfigService.IsDev)
					{
						model.amount = 0.1M;
					}
					// Logging errors are swallowed, so a missing current user or a failed log
					// write never blocks the decision itself.
					try
					{
						string user_name = ManagerUtils.GetCurrentUser().real_name;
						if (!string.IsNullOrEmpty(user_name))
						{
							var manager = AppService.ManagerService.GetModel(user_name);
							if (manager != null && endorser != null)
							{
								System.Text.StringBuilder strLogBuilder = new System.Text.StringBuilder();
								strLogBuilder.AppendFormat("用户:{0} 将代言人 {1} 的申请提现信息：\r\n", manager.user_name, endorser.name + "_" + endorser.tel);
								// An apply code of 3, or a deal code of TransferError, appends the
								// reason c to the status name.
								strLogBuilder.AppendFormat("审核状态改为:{0} ,处理状态修改为: {1}", apply == 3 ? GetApplyName(apply.ToString()) + c : GetApplyName(apply.ToString()), deal == (int)DTEnums.TradRecordDealStatus.TransferError ? GetDealName(deal.ToString()) + c : GetDealName(deal.ToString()));
								AppService.ManagerLogService.Add(manager.id, manager.user_name, ActionEnum.Update.ToString(), strLogBuilder.ToString(), null);
							}
						}
					}
					catch (Exception)
					{
					}
					#endregion
					if (deal == (int)DTEnums.TradRecordDealStatus.Finish)
					{
						// 写入资金记录

						#region add accountLog

						AccountLog account = new AccountLog();
						account.amount = model.amount;
						account.brokerage = 0;
						account.createTime = DateTime.Now;
						account.fromName = "自己";
						account.fromUser = model.bankName + Utils.ReplaceToNewChar(model.bankNo);
						account.giveby = (int)DTEnums.GiveByType.Income;
						// The endorser's totals are recorded as they stand, already reduced by
						// AddWithdraw.
						account.onAmount = endorser.totalAmount;
						account.totalBalance = endorser.totalBalance;
						account.type = (int)DTEnums.AccountLogType.Withdrawals;
						account.userId = endorser.id;
						account.parentId = endorser.id;
						account.parentName = endorser.name;
						account.userType = (int)DTEnums.UserType.Endorser;
						DbHelper.CurrentDb.Save(account);
						#endregion
						TodoExecute(account, model);
						//发送消息
						new MessageService().AddMsg(new AddMsgInput
						{
							Content = "您的提现款项已到支付宝账户，请注意查收.",
							Title = "您的提现已通过",
							MessageType = Common.DTEnum.MessageType.SystemMsg,
							UserId = endorser.id,
							MsgGetType = Common.DTEnum.MsgGetType.Endorser,
							SendType = Common.DTEnum.MsgSendType.AllSend,
							OrderNo = "1"
						});
					}
					// Refusal returns the amount that AddWithdraw held back.
					if (apply == (int)DTEnums.BondWithdrawStatus.Refuse)
					{
						endorser.totalBalance += model.amount;
						//发送消息
						new MessageService().AddMsg(new AddMsgInput
						{
							Content = "您的提现已拒绝，拒绝理由为：" + c,
							Title = "您的提现已拒绝",
							MessageType = Common.DTEnum.MessageType.SystemMsg,
							UserId = endorser.id,
							MsgGetType = Common.DTEnum.MsgGetType.Endorser,
							SendType = Common.DTEnum.MsgSendType.AllSend,
							OrderNo = "1"
						});
						DbHelper.CurrentDb.Save(endorser);
					}
					// A transfer failure with no reason c is not handled here: there is no refund
					// or remark, and deal is stored as passed.
					if (deal == (int)DTEnums.TradRecordDealStatus.TransferError && !string.IsNullOrEmpty(c))
					{
						model.remark = "转账失败原因:" + c;
						endorser.totalBalance += model.amount;
						//发送消息
						new MessageService().AddMsg(new AddMsgInput
						{
							Content = "您的提现转账失败，失败原因为：" + c,
							Title = "您的提现转账失败",
							MessageType = Common.DTEnum.MessageType.SystemMsg,
							UserId = endorser.id,
							MsgGetType = Common.DTEnum.MsgGetType.Endorser,
							SendType = Common.DTEnum.MsgSendType.AllSend,
							OrderNo = "1"
						});
						DbHelper.CurrentDb.Save(endorser);
						// After the refund, the stored deal status becomes NotApply instead of
						// TransferError. The remark set above is what blocks reprocessing.
						deal = (int)DTEnums.TradRecordDealStatus.NotApply;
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
				DbHelper.CurrentDb.AbortTransaction();
				throw ex;
			}
		}

		/// <summary>
		/// Dispatches on the account's bankName. Only the Alipay name starts a transfer, and an
		/// error response throws so DoWithdraw rolls back; any other name does nothing.
		/// </summary>
		private void TodoExecute(AccountLog accountLog, EndorserWithdraw model)
		{
			switch (model.bankName)
			{
				case "支付宝":
					//调用转账操作
					AlipayFundTransUniTransferResponse response = Common.AliPay.app.AliAppApiPlay.Transfer(model.bankNo, model.bankUser, accountLog.amount, "搬运帮", "转账到用户");
					if (response.IsError)
					{
						throw new BybExecptionExt(response.SubMsg);
					}
					break;
				case "微信":
					break;
			}
		}

		#region 名称转换
		/// <summary>
		/// Maps apply status codes to display names. Any unknown code reads as pending, the same as
		/// 1.
		/// </summary>
		public string GetApplyName(string type)
		{
			switch (type)
			{
				case "3":
					return "拒绝";
				case "2":
					return "同意";
				case "1":
				default:
					return "待审核";
			}
		}

		/// <summary>
		/// Maps deal status codes to display names. Any unknown code reads the same as 1, not
		/// transferred.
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
        #endregion 
	}
}

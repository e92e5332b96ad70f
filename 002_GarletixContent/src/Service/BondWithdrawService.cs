using Aop.Api.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Content.Dto;
using static Garletix.Common.DTEnums;
using static Garletix.Common.DTEnum;
using WxPayAPI;

namespace Garletix.Content.Service
{
	public class BondWithdrawService : ServiceBase<BondWithdraw>
	{
		/// <summary>
		/// Static, so it is shared by every instance and serializes DoWithdraw across the whole
		/// process, not across servers.
		/// </summary>
		private static object _lockobj = new object();
		private string bargainNo = string.Empty;

		/// <summary>
		/// 申请提现保证金操作
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public bool AddBondWithdraw(string userid)
		{
			bool inTransaction = false;
			try
			{
				// All three validations run before the transaction opens, so a failed check throws
				// without leaving any transaction to abort.
				var user = ValidateUser(userid);
				var bank = ValidateUserBank(user.id.ToString());
				decimal amount = ValidateBondWithdrawRecord(userid, user);
				DbHelper.CurrentDb.BeginTransaction();
				inTransaction = true;
				// totalBalance starts equal to amount, and both statuses start as Waiting, which
				// is what GetBondWithdraw later treats as an open request.
				var bondModel = new BondWithdraw
				{
					amount = amount,
					bankName = bank.bankName,
					bankNo = bank.bankNo,
					bankUser = bank.userName,
					userId = user.id,
					applyStatus = (int)DTEnums.BondWithdrawStatus.Waiting,
					dealStatus = (int)DTEnums.BondDealStatus.Waiting,
					createTime = DateTime.Now,
					totalBalance = amount,
					name = user.name,
					tel = user.tel,
					bondTradeNo = user.bondTradeNo
				};
				DbHelper.CurrentDb.Insert(bondModel);
				DbHelper.CurrentDb.CompleteTransaction();
				return true;
			}
			catch (Exception e)
			{
				if (inTransaction)
				{
					DbHelper.CurrentDb.AbortTransaction();
				}
				throw e;
			}
		}

		/// <summary>
		/// Picks the withdrawal amount and rejects a second open request. A BargainLog found for
		/// the user's bondTradeNo overrides the configured amount.
		/// </summary>
		private decimal ValidateBondWithdrawRecord(string userid, UserBusiness user)
		{
			//没有缴纳流水的老用户按配置的保证金金额提取
			decimal amount = ConfigService.BondAmount;
			var service = new BargainLogService();
			var account = service.GetBargainLog(userid, user.bondTradeNo, 0);
			if (account != null)
			{
				amount = account.amount;
			}
			// An open request here is any row GetBondWithdraw matches, including one that is
			// approved but not yet transferred.
			var model = GetBondWithdraw(userid);
			if (model != null)
			{
				throw new BybExecptionExt("您已经申请了提取保证金");
			}
			return amount;
		}

		/// <summary>
		/// Throws if the list is null or empty, or if any returned entry belongs to another user.
		/// Otherwise it returns the last entry whose type matches, or null if none match.
		/// </summary>
		private static UserBank ValidateUserBank(string userid)
		{
			var lstBank = new UserBankService().GetAliPayList(userid, (int)DTEnums.BankType.WeixinPay);
			UserBank bank = null;
			if (lstBank == null)
			{
				throw new BybExecptionExt("未绑定支付宝帐号");
			}
			if (lstBank.Count == 0)
			{
				throw new BybExecptionExt("未绑定支付宝帐号");
			}
			foreach (var item in lstBank)
			{
				if (item.userId.ToString() != userid)
				{
					throw new BybExecptionExt("未绑定支付宝帐号");
				}
				if (item.type == (int)DTEnums.BankType.WeixinPay)
				{
					bank = item;
				}
			}
			return bank;
		}

		/// <summary>
		/// The checks run in this order, and the first failing one decides the message the user
		/// sees: missing user, deposit not paid, withdrawal already requested, account frozen, no
		/// bondTradeNo.
		/// </summary>
		private UserBusiness ValidateUser(string userid)
		{
			var user = new UserBusinessService().GetById(userid);
			if (user == null)
			{
				throw new BybExecptionExt("用户不存在");
			}
			if (user.bondStatus == (int)DTEnums.BondPayStatus.NoPay)//未缴纳保证金
			{
				throw new BybExecptionExt("您还没有缴纳保证金");
			}
			if (user.bondStatus == (int)DTEnums.BondPayStatus.ApplyForOut)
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
			// When no BargainLog backs the bondTradeNo, only users created on or before a fixed
			// cutoff date pass. ValidateBondWithdrawRecord then falls back to the configured
			// amount for them.
			if (!string.IsNullOrEmpty(user.bondTradeNo) && !IsExistsBondWithdrawAccond(user.id.ToString(), user.bondTradeNo))
			{
				DateTime tt = DateTime.Parse("2017-09-08");
				if (user.createTime.Date > tt)
				{
					throw new BybExecptionExt("没有找到缴纳保证金记录");
				}
			}
			return user;
		}

		/// <summary>
		/// 获取未审核的提现信息
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public BondWithdraw GetBondWithdraw(string userid)
		{
			// Matches dealStatus 1 with applyStatus 1 or 2, meaning pending, or approved but not
			// yet transferred (see GetApplyName and GetDealName).
			string sql = " where userId=@0 and ((dealStatus=1 and applyStatus=2) OR (dealStatus=1 and applyStatus=1))";
			var bondModel = FirstOrDefault(sql, userid);
			return bondModel;
		}
		/// <summary>
		/// 是否存在保证金缴纳记录
		/// </summary>
		/// <param name="userid"></param>
		/// <param name="bondTradeNo"></param>
		/// <returns></returns>
		public bool IsExistsBondWithdrawAccond(string userid, string bondTradeNo)
		{
			var service = new BargainLogService();
			var account = service.GetBargainLog(userid, bondTradeNo, 0);
			if (account != null)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 分页查询
		/// </summary>
		/// <param name="page"></param>
		/// <param name="pageSize"></param>
		/// <param name="query"></param>
		/// <param name="orderby"></param>
		/// <returns></returns>
		public Page<BondWithdraw> Search(int page, int pageSize, Dictionary<string, string> query, string orderby)
		{
			// "WHERE 1=1" lets every filter below be appended uniformly as " AND ...".
			string sql = " SELECT B.* FROM  BondWithdraw AS B LEFT JOIN [UserBusiness] AS U ON B.userId=U.id AND U.bondStatus =3 WHERE 1=1";
			List<object> parm = new List<object>();
			if (query.Count > 0)
			{
				// index numbers the positional parameters in the order the dictionary yields them.
				// "status" adds no parameter, so it does not advance index.
				int index = 0;
				foreach (var item in query)
				{
					switch (item.Key.ToLower())
					{
						case "star":
							sql += string.Format(" AND B.createTime>=@{0}", index);
							index++;
							parm.Add(item.Value);
							break;
						case "end":
							sql += string.Format(" AND B.createTime<=@{0}", index);
							index++;
							parm.Add(item.Value);
							break;
						// "1" selects open requests. Any other value selects finished ones:
						// approved and transferred, or pending with dealStatus 3.
						case "status":
							if (item.Value == "1")
							{
								sql += " AND ((dealStatus=1 AND applyStatus=2) OR (dealStatus=1 AND applyStatus=1))";
								break;
							}
							sql += " AND ((dealStatus=2 AND applyStatus=2) OR (dealStatus=3 AND applyStatus=1))";
							break;
						default:
							// Other keys are taken as column names, but only if they look like
							// plain identifiers. For example, {"star": a, "status": "1", "name":
							// b} yields " AND B.createTime>=@0 AND ((...)) AND B.name like
							// '%'+@1+'%' " with parameters [a, b].
							if (!string.IsNullOrEmpty(item.Value) && System.Text.RegularExpressions.Regex.IsMatch(item.Key, "^[A-Za-z_][A-Za-z0-9_]*$"))
							{
								sql += string.Format(" AND B.{0} like '%'+@{1}+'%' ", item.Key, index);
								index++;
								parm.Add(item.Value);
							}
							break;
					}
				}
			}
			// orderby is appended verbatim, so callers pass either an empty string or a complete "
			// ORDER BY ..." clause.
			sql += orderby;
			return DbHelper.CurrentDb.Page<BondWithdraw>(page, pageSize, sql, parm.ToArray());
		}
		/// <summary>
		/// Sums amounts of approved requests. Any failure, including the query itself, comes back
		/// as 0.
		/// </summary>
		public decimal GetTotalBondWithdraw()
		{
			try
			{
				string sql = "SELECT SUM(amount) FROM [BondWithdraw] where applystatus=2";
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
			}
			catch (Exception)
			{
				return default(decimal);
			}

		}
		/// <summary>
		/// Same filter rules as Search, but with unprefixed column names, because the callers query
		/// BondWithdraw alone. It extends sql in place through ref and returns the matching
		/// parameter list.
		/// </summary>
		private static List<object> MakeParms(Dictionary<string, string> query, ref string sql)
		{
			List<object> parm = new List<object>();
			if (query.Count > 0)
			{
				int index = 0;
				foreach (var item in query)
				{
					switch (item.Key.ToLower())
					{
						case  "star":
							sql += string.Format(" AND createTime>=@{0}", index);
							index++;
							parm.Add(item.Value);
							break;
						case "end":
							sql += string.Format(" AND createTime<=@{0}", index);
							index++;
							parm.Add(item.Value);
							break;
						case "status":
							if (item.Value == "1")
							{
								sql += " AND ((dealStatus=1 AND applyStatus=2) OR (dealStatus=1 AND applyStatus=1))";
								break;
							}
							sql += " AND ((dealStatus=2 AND applyStatus=2) OR (dealStatus=3 AND applyStatus=1))";
							break;
						default:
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

			return parm;
		}
		public decimal GetTotalBondWithdrawIn(Dictionary<string, string> query)
		{
			try
			{
				// Base condition is the same open-request set as GetBondWithdraw. The query
				// filters from MakeParms are ANDed onto it.
				string sql = "SELECT SUM(amount) FROM [BondWithdraw] WHERE ((applystatus=2 AND dealStatus=1) OR (applystatus=1 AND dealStatus=1))";
				var parm = MakeParms(query, ref sql);
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parm.ToArray());
			}
			catch (Exception)
			{
				return default(decimal);
			}
		}

		public decimal GetTotalBondWithdrawOut(Dictionary<string, string> query)
		{
			try
			{
				// Counts only requests that are approved and transferred.
				string sql = "SELECT SUM(amount) FROM [BondWithdraw] WHERE applystatus=2 AND dealStatus=2";
				var parm = MakeParms(query, ref sql);
				return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, parm.ToArray());
			}
			catch (Exception)
			{
				return default(decimal);
			}
		}
		/// <summary>
		/// 提现保证金操作
		/// </summary>
		/// <param name="id"></param>
		/// <param name="apply"></param>
		/// <param name="deal"></param>
		/// <param name="c"></param>
		public void DoWithdraw(Guid id, int apply, int deal, string c)
		{
			// transferred is set right after the Alipay payout returns. From then on the catch
			// block commits instead of aborting.
			bool inTransaction = false;
			bool transferred = false;
			try
			{
				lock (_lockobj)
				{
					// The lookup and status check sit inside the lock, so two administrators
					// cannot both pass the "already processed" check for the same request in one
					// process.
					var model = FirstOrDefault("where id=@0", id);

					if (model == null)
					{
						throw new BybExecptionExt("请确认司机提取保证金信息");
					}
					if (model.dealStatus == (int)DTEnums.BondDealStatus.Finish && model.applyStatus == (int)DTEnums.BondWithdrawStatus.Agree)
					{
						throw new BybExecptionExt("已经处理了该笔司机提取保证金申请");
					}
					var endorser = new UserBusinessService().GetById(model.userId.ToString());
					if (endorser == null)
					{
						throw new BybExecptionExt("该司机不存在");
					}
					DbHelper.CurrentDb.BeginTransaction();
					inTransaction = true;
					#region 管理员日志
					if (ConfigService.IsDev)
					{
						// In development the payout amount is forced to 0.1 before any transfer.
						// It is also the amount saved with the request and the BargainLog.
						model.amount = 0.1M;
					}
					// Failures in this first administrator log are swallowed so logging cannot
					// stop the withdrawal.
					try
					{
						string user_name = ManagerUtils.GetCurrentUser().real_name;
						if (!string.IsNullOrEmpty(user_name))
						{
							var manager = AppService.ManagerService.GetModel(user_name);
							if (manager != null && endorser != null)
							{
								System.Text.StringBuilder strLogBuilder = new System.Text.StringBuilder();
								strLogBuilder.AppendFormat("用户:{0} 将司机 {1} 的申请提取保证金信息：\r\n", manager.user_name, endorser.name + "_" + endorser.tel);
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
						TodoExecute(model);
						transferred = true;
						BargainLog taccount = new BargainLog();
						taccount.bargainNo = string.IsNullOrEmpty(bargainNo) ? "" : bargainNo;
						taccount.orderNo = "";
						taccount.remark = "保证金提取";
						taccount.status = (int)DTEnums.TradRecordStatus.Normal;
						taccount.bargainType = (int)DTEnums.AccountLogType.PromoteIn;
						taccount.userId = model.userId;
						taccount.amount = model.amount;
						taccount.insertTime = DateTime.Now;
						new BargainLogService().Save(taccount);
						//发送消息
						new MessageService().AddMsg(new AddMsgInput
						{
							Content = "您的保证金提取已通过，提取款项将在5天内到达您的账户，请及时查验核对，如有疑问欢迎致电客服",
							Title = "您的保证金提取已通过",
							MessageType = Common.DTEnum.MessageType.SystemMsg,
							UserId = endorser.id,
							MsgGetType = Common.DTEnum.MsgGetType.User,
							SendType = Common.DTEnum.MsgSendType.AllSend,
							OrderNo = "1"
						});

						// After a payout the user goes back to needing to pay a deposit, and the
						// payment type is cleared.
						endorser.bondStatus = (int)DTEnums.BondPayStatus.NoPay;
						endorser.bondStatusMsg = "保证金已提现，等待缴纳";
						endorser.bondPayType = (int)DTEnums.BondPayType.NUll;
						DbHelper.CurrentDb.Save(endorser);

						new UserBusinessService().SetDriverLeavelInfo(endorser);
						#region 管理员日志
						// Unlike the first log, this one is not wrapped in its own try. A failure
						// here reaches the outer catch with transferred already true.
						string user_name = ManagerUtils.GetCurrentUser().real_name;
						if (!string.IsNullOrEmpty(user_name))
						{
							var manager = AppService.ManagerService.GetModel(user_name);
							if (manager != null && endorser != null)
							{
								System.Text.StringBuilder strLogBuilder = new System.Text.StringBuilder();
								strLogBuilder.AppendFormat("用户:{0} 将司机 {1} 的申请提取保证金信息：\r\n", manager.user_name, endorser.name + "_" + endorser.tel);
								strLogBuilder.AppendFormat("审核状态改为:{0} ,处理状态修改为: {1}", apply == 3 ? GetApplyName(apply.ToString()) + c : GetApplyName(apply.ToString()), deal == (int)DTEnums.TradRecordDealStatus.TransferError ? GetDealName(deal.ToString()) + c : GetDealName(deal.ToString()));
								strLogBuilder.AppendFormat("司机保证金状态更新为:{0}", GetBondStatusName(endorser.bondStatus.ToString()));
								AppService.ManagerLogService.Add(manager.id, manager.user_name, ActionEnum.Update.ToString(), strLogBuilder.ToString(), null);
							}
						}
						#endregion
					}
					// Refusal puts the user back to paid, which undoes the "withdrawal requested"
					// state ValidateUser blocks on.
					if (apply == (int)DTEnums.BondWithdrawStatus.Refuse)
					{
						endorser.bondStatus = (int)DTEnums.BondPayStatus.PayFinish;
						//发送消息
						new MessageService().AddMsg(new AddMsgInput
						{
							Content = "您的保证金提取已拒绝，拒绝原因为：" + c,
							Title = "您的保证金提取已拒绝",
							MessageType = Common.DTEnum.MessageType.SystemMsg,
							UserId = endorser.id,
							MsgGetType = Common.DTEnum.MsgGetType.User,
							SendType = Common.DTEnum.MsgSendType.AllSend,
							OrderNo = "1"
						});
						DbHelper.CurrentDb.Save(endorser);
					}
					// A failed transfer is recorded only when a reason is given. The reason goes
					// into remark, and deal is overwritten with 4 before being saved.
					if (deal == (int)DTEnums.TradRecordDealStatus.TransferError && !string.IsNullOrEmpty(c))
					{
						model.remark = "转账失败原因:" + c;
						endorser.bondStatus = (int)DTEnums.BondPayStatus.PayFinish;
						//发送消息
						new MessageService().AddMsg(new AddMsgInput
						{
							Content = "您的保证金转账失败，失败理由为：" + c,
							Title = "您的保证金转账失败",
							MessageType = Common.DTEnum.MessageType.SystemMsg,
							UserId = endorser.id,
							MsgGetType = Common.DTEnum.MsgGetType.User,
							SendType = Common.DTEnum.MsgSendType.AllSend,
							OrderNo = "1"
						});
						DbHelper.CurrentDb.Save(endorser);
						deal = 4;
					}
					// The request row is saved last, so its final statuses reflect any rewrite of
					// deal above.
					model.applyStatus = apply;
					model.dealStatus = deal;
					model.dealTime = DateTime.Now;
					DbHelper.CurrentDb.Save(model);
					DbHelper.CurrentDb.CompleteTransaction();
				}
			}
			catch (Exception e)
			{
				Log.Error(this.GetType().ToString(), "保证金转账错误：" + e.Message);
				if (transferred)
				{
					// The money has gone out: what was saved stays and the request is marked
					// done, so processing it again does not pay a second time.
					DbHelper.CurrentDb.Execute("update [BondWithdraw] set applyStatus=@0,dealStatus=@1,dealTime=@2 where id=@3", apply, deal, DateTime.Now, id);
					DbHelper.CurrentDb.CompleteTransaction();
				}
				else if (inTransaction)
				{
					DbHelper.CurrentDb.AbortTransaction();
				}
				throw e;
			}
		}

		/// <summary>
		/// Only the Alipay bank name triggers a transfer call. An error response throws with
		/// Alipay's sub-message, which DoWithdraw's catch turns into an abort.
		/// </summary>
		private void TodoExecute(BondWithdraw model)
		{
			switch (model.bankName)
			{
				case "支付宝":
					AlipayFundTransUniTransferResponse response = Common.AliPay.app.AliAppApiPlay.Transfer(model.bankNo, model.bankUser, model.amount, "搬运帮", "保证金转账到用户");
					if (response.IsError)
					{
						throw new BybExecptionExt(response.SubMsg);
					}
					try
					{
						// bargainNo is taken only when Alipay's success code "10000", Msg
						// "Success", no sub-code and a non-empty order id all hold. Any exception
						// from this check is swallowed because the money has already been sent.
						if (response.Code != null && response.Msg != null && response.OrderId != null)
						{
							if (response.Code.Equals("10000") && response.Msg.Equals("Success") && response.SubCode == null && !string.IsNullOrEmpty(response.OrderId))
							{
								bargainNo = response.OrderId;
							}
						}
					}
					catch
					{
					}
					break;
				case "微信":
					break;
			}
		}

		#region 名称转换
		/// <summary>
		/// Maps applyStatus codes to display text. "1" and any unknown code both read as pending.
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
		/// Maps dealStatus codes to display text. Unknown codes read as not transferred.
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
		/// <summary>
		/// Maps the user's bondStatus to display text. Unknown codes give an empty string.
		/// </summary>
		public string GetBondStatusName(string type)
		{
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
		#endregion
	}
}

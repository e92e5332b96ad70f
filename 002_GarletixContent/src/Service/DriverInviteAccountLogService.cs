/*
 * Handles driver referral reward entries: deduplicated inserts, paged filtering, totals by type
 * and by status, status labels, and the review step. DoWithdraw follows the subsidy review flow.
 * It locks, skips records that are already approved, opens a transaction, credits or refuses,
 * saves the statuses, sends any approval message and commits. Unlike the subsidy flow, it credits
 * the wallet through UpdateUserAmountByDriver with the entry's type, and it rethrows every error
 * from the credit block.
 */
using Garletix.Repository;
using System;
using System.Collections.Generic;
using WxPayAPI;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using static Garletix.Common.DTEnums;
using Garletix.Content.Dto;
using Garletix.Content.Model;

//司机邀请奖励数据服务类
namespace Garletix.Content.Service
{
    public class DriverInviteAccountLogService : ServiceBase<DriverInviteAccountLog>
	{
 
		public void Add(DriverInviteAccountLog model)
		{
			// userId, type and inviteUserId together identify an entry. A matching existing row
			// means the new model is silently not inserted.
			var driverInvite =FirstOrDefault(" SELECT * FROM DriverInviteAccountLog WHERE userId =@0 AND type=@1 AND inviteUserId=@2", model.userId,model.type,model.inviteUserId);
			if (driverInvite == null)
			{
				Insert(model);
			}
		}

        public Page<DriverInviteAccountLog> GetListByStatus(int page, int pageSize, Dictionary<string, string> query, string orderby)
        {
            var sql = " WHERE 1=1";
            var param = new List<object>();
            if (query.Count > 0)
            {
                int index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            // The star and end keys bound createTime. Other non-empty keys become
                            // LIKE substring tests, and the parameter numbers stay aligned with
                            // param.
                            sql += string.Format(" AND createTime>=@{0}", index);
                            index += 1;
                            param.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", index);
                            index += 1;
                            param.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index += 1;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            sql += orderby;
            return DbHelper.CurrentDb.Page<DriverInviteAccountLog>(page, pageSize, sql, param.ToArray());
        }
        public decimal GetTotalAmount(int type)
        {
            
            try
            {
                // Types 1 and 2 each sum only their own rows. Any other value, such as 0 or 5,
                // sums every row. Any exception returns 0.
                if(type==1)
				{
                    string sql1 = "SELECT SUM(amount) FROM DriverInviteAccountLog WHERE type=@0 ";
               
                    return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql1,type);
                }
               else if (type == 2)
                {
                    string sql1 = "SELECT SUM(amount) FROM DriverInviteAccountLog WHERE type=@0 ";
               
                    return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql1, type);
                }
               else
				{
                    string sql = "SELECT SUM(amount) FROM DriverInviteAccountLog ";
                    return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public decimal GetTotalAmountIn(int applyStatus)
        {
            try
            {
                // Only status 2 gets its own sum. Every other value sums all rows that are not
                // approved, so passing 1 or 3 gives the same total.
                if (applyStatus == 2)
                {
                    string sql = "SELECT SUM(amount) FROM DriverInviteAccountLog WHERE applyStatus=@0";
                    return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, applyStatus);
                }
                else
                {
                    string sql = "SELECT SUM(amount) FROM DriverInviteAccountLog WHERE applyStatus!=2";
                    return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Unknown or null codes are shown as pending review.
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
        /// "1", null and any unknown code all map to the same not-transferred label.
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
        /// The static lock serializes reviews across every instance, so the applyStatus check and
        /// the update cannot interleave within one process.
        /// </summary>
        private static readonly object _lockobj = new object();//加锁
        /// <summary>
        /// apply is the new review status (3 means reject), deal the transfer status, c the reason
        /// and m the amount string.
        /// </summary>
        public void DoWithdraw(Guid id, int apply, int deal, string c, string m)
        {
            bool inTransaction = false;
            try
            {
                lock (_lockobj)
                {
                    var model = FirstOrDefault("where id=@0", id);
                    // An approved entry is left unchanged, so repeating an approval has no effect.
                    if (model.applyStatus == 2)
                    {
                        return;
                    }
                    //获取当前司机
                    var driver = new UserBusinessService().GetById(model.userId.ToString());
                    if (driver == null)
                    {
                        throw new BybExecptionExt("该司机不存在");
                    }
                    // The transaction starts only after the record and driver are confirmed, and
                    // inTransaction guards the abort in the outer catch.
                    DbHelper.CurrentDb.BeginTransaction();
                    inTransaction = true;

                    try
                    {
                        // A rejection uses 0 and skips the wallet call. An approval parses m, so a
                        // non-numeric m throws and the review is aborted.
                        var amount = apply == 3 ? 0 : decimal.Parse(m);
                        //修改钱包
                        int result = apply == 3 ? 0 : new UserBusinessService().UpdateUserAmountByDriver(amount, model.userId,model.type);
                        // The manager log is written only when the wallet update reports a
                        // positive result.
                        if (result > 0)
                        {
                            //添加操作日志
                            var managerId = ManagerUtils.GetCurrentUser().real_name;
                            if (!string.IsNullOrEmpty(managerId))
                            {
                                var modelManager = AppService.ManagerService.GetModel(managerId);
                                if (modelManager != null && driver != null)
                                {
                                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                    sb.AppendFormat("用户:{0} 将司机 {1} 的申请司机推荐奖励信息：\r\n", modelManager.user_name, (driver.name + "_" + driver.tel));
                                    sb.AppendFormat("审核状态改为:{0} ,并将 {1} 元转入司机钱包总额", apply == 3 ? GetApplyName(apply.ToString()) + c : GetApplyName(apply.ToString()), amount);
                                    AppService.ManagerLogService.Add(modelManager.id, modelManager.user_name, ActionEnum.edit.ToString(), sb.ToString());
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Every exception here is rethrown, so a failing rejection also aborts the
                        // transaction.
                        throw;
                    }
                    if (apply == 3)
                    {
                        // On rejection the driver's bondStatus is set to 1, a refusal message
                        // carrying reason c is queued, and the driver row is saved.
                        driver.bondStatus = 1;
                        new MessageService().AddMsg(new AddMsgInput()
                        {
                            Content = "您的司机推荐奖励发放已拒绝，拒绝原因为：" + c,
                            Title = "您的司机推荐奖励发放已拒绝",
                            MessageType = MessageType.system_notice,
                            UserId = driver.id,
                            OrderNo = "1",
                            MsgGetType = MsgGetType.region,
                            SendType = MsgSendType.push

                        });
                        DbHelper.CurrentDb.Save(driver);
                    }
                    //修改审核状态及发放状态           
                    model.applyStatus = apply;
                    // The status fields are written for both outcomes, and dealTime records when
                    // the review took place.
                    model.dealStatus = deal;
                    model.dealTime = DateTime.Now;
                    model.reason = c;
                    DbHelper.CurrentDb.Save(model);
                    if (apply != 3)
                    {
                        // The approval notice is sent before the commit and shows m as entered.
                        SendPassMessage(driver, m);
                    }
                    // An exception anywhere before this commit is logged, triggers an abort if a
                    // transaction was begun, and is rethrown to the caller.
                    DbHelper.CurrentDb.CompleteTransaction();
                }
            }
            catch (Exception ex)
            {
                //添加日志
                Log.Error(this.GetType().ToString(), "司机推荐奖励发放错误：" + ex.Message);
                if (inTransaction)
                {
                    DbHelper.CurrentDb.AbortTransaction();
                }
                throw;
            }
        }
        public void SendPassMessage(UserBusiness user, string m)
        {
            // Pushes a system notice to the driver, with m placed into the text as given.
            new MessageService().AddMsg(new AddMsgInput()
            {
                Content = "您的司机推荐奖励发放已同意，金额为：" + m,
                Title = "您的司机推荐奖励发放已同意",
                MessageType = MessageType.system_notice,
                UserId = user.id,
                OrderNo = "1",
                MsgGetType = MsgGetType.region,
                SendType = MsgSendType.push

            });
        }
	}
}

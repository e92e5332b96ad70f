/*
 * Manages driver subsidy applications: paged listing with filters, totals of award amounts, status
 * labels, and the approve-or-reject step that credits the driver's wallet. DoWithdraw does most of
 * the work. Under a process-wide lock it loads the record and stops if it is already approved,
 * then opens a transaction. On approval it credits the wallet and logs the manager action; on
 * rejection it flags the driver and sends a refusal message. It then saves the new statuses and
 * sends any approval message before committing. The label methods treat applyStatus 2 as approved
 * and 3 as rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WxPayAPI;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using static Garletix.Common.DTEnums;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class DriverAwardRecordService : ServiceBase<DriverAwardRecord>
    {
        /// <summary>
        /// The star and end keys bound createTime. Every other non-empty key becomes a LIKE
        /// substring test on the column of that name, and parameter numbers advance only when a
        /// value is added.
        /// </summary>
        public Page<DriverAwardRecord> GetListByStatus(int page, int pageSize, Dictionary<string, string> query, string orderby)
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
            return DbHelper.CurrentDb.Page<DriverAwardRecord>(page, pageSize, sql, param.ToArray());
        }

        public Page<DriverAwardRecord> GetAgreeApplyList(int page, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // The base clause limits this list to approved records (applyStatus 2), and any
            // filters narrow it further.
            var sql = " WHERE applyStatus=2";
            var param = new List<object>();
            if (query.Count > 0)
            {
                int index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            // Style 120 formats the date as "yyyy-mm-dd hh:mi:ss", and varchar(7)
                            // keeps only "yyyy-mm". A star value of the form yyyy-mm therefore
                            // matches every record created in that month.
                            sql += string.Format(" AND CONVERT(varchar(7), createTime, 120 ) like '%'+@{0}+'%'", index);
                            index += 1;
                            param.Add(item.Value);
                            break;
                        case "tel":
                            // The same @n appears twice, so one value is searched in both tel and
                            // name.
                            sql += string.Format(" AND (tel like '%'+@{0}+'%' or name like '%'+@{0}+'%')", index);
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
            return DbHelper.CurrentDb.Page<DriverAwardRecord>(page, pageSize, sql, param.ToArray());
        }

        public decimal GetTotalAmount()
        {
            try
            {
                string sql = "SELECT SUM(awardAmount) FROM DriverAwardRecord ";
                // Sums every record regardless of status. Any exception makes the method return 0.
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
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
                // Only status 2 gets its own sum. Every other value sums all records that are not
                // approved, so passing 1 or 3 returns the same total.
                if (applyStatus == 2)
                {
                    string sql = "SELECT SUM(awardAmount) FROM DriverAwardRecord WHERE applyStatus=@0";
                    return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, applyStatus);
                }
                else
                {
                    string sql = "SELECT SUM(awardAmount) FROM DriverAwardRecord WHERE applyStatus!=2";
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
        public DriverAwardRecord GetDriverAwardRecordByUserId(string userId)
		{
            // Returns the newest approved record for the user, or null when there is none.
            return FirstOrDefault("SELECT * FROM DriverAwardRecord WHERE applyStatus=2 AND userId =@0 ORDER BY createTime DESC", userId);
        }
        /// <summary>
        /// The static lock serializes DoWithdraw across every instance in the process. Two
        /// concurrent reviews of one record therefore cannot both pass the applyStatus check.
        /// </summary>
        private static readonly object _lockobj = new object();//加锁
        /// <summary>
        /// apply is the new review status (3 means reject), deal the new transfer status, c the
        /// reason text and m the amount as a string.
        /// </summary>
        public void DoWithdraw(Guid id,int apply,int deal,string c,string m)
        {
            bool inTransaction = false;
            try
            {
                lock (_lockobj)
                {
                    var model = FirstOrDefault("where id=@0", id);
                    // Records that are already approved are left untouched, so approving the same
                    // record twice has no further effect.
                    if (model.applyStatus == 2)
                    {
                        return;
                    }
                    //获取当前司机
                    var driver = new UserBusinessService().GetById(model.userId.ToString());
                    if(driver == null)
                    {
                        throw new BybExecptionExt("该司机不存在");
                    }
                    // The transaction opens only after these checks, so the early return needs no
                    // rollback. inTransaction tells the outer catch whether there is anything to
                    // abort.
                    DbHelper.CurrentDb.BeginTransaction();
                    inTransaction = true;

                    try
                    {
                        // A rejection credits nothing. An approval parses m, so "150.5" credits
                        // 150.5, while a non-numeric m throws and the transaction is aborted.
                        var amount = apply == 3 ? 0 : decimal.Parse(m);
                        //修改钱包
                        int result = apply == 3 ? 0 : new UserBusinessService().UpdateUserAmountByVerify(amount, model.userId);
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
                                    sb.AppendFormat("用户:{0} 将司机 {1} 的申请车贴补助信息：\r\n", modelManager.user_name, (driver.name + "_" + driver.tel));
                                    sb.AppendFormat("审核状态改为:{0} ,并将 {1} 元转入司机钱包总额", apply == 3 ? GetApplyName(apply.ToString()) + c : GetApplyName(apply.ToString()), amount);
                                    AppService.ManagerLogService.Add(modelManager.id, modelManager.user_name, ActionEnum.edit.ToString(), sb.ToString());
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // During a rejection, errors in the credit-and-log block are swallowed so
                        // the refusal still goes ahead. During an approval they are rethrown and
                        // abort the transaction.
                        if (apply != 3)
                        {
                            throw;
                        }
                    }
                    if (apply == 3)
                    {
						// On rejection the driver's bondStatus is set to 1, the refusal message
						// carrying reason c is queued, and the driver row is saved.
						driver.bondStatus = 1;
						new MessageService().AddMsg(new AddMsgInput()
						{
							Content = "您的车贴补助发放已拒绝，拒绝原因为：" + c,
							Title = "您的车贴补助发放已拒绝",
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
                    // the review happened.
                    model.dealStatus = deal;
                    model.dealTime = DateTime.Now;
                    model.reason = c;
                    DbHelper.CurrentDb.Save(model);
                    // The approval message is sent after the record is saved but before the
                    // commit, and shows m exactly as entered.
                    if (apply != 3)
					{
						 SendPassMessage(driver,m);
					}
					// Any exception before this commit reaches the outer catch, which logs it,
					// aborts the transaction if one was begun, and rethrows.
					DbHelper.CurrentDb.CompleteTransaction();
                }
            }
            catch (Exception ex)
            {
                //添加日志
                Log.Error(this.GetType().ToString(), "车贴补助发放错误：" + ex.Message);
                // The abort runs only when BeginTransaction was reached, because failures during
                // loading occur before any transaction exists.
                if (inTransaction)
                {
                    DbHelper.CurrentDb.AbortTransaction();
                }
                throw;
            }
        }
        public void Add(DriverAwardRecord model)
        {
            Insert(model);
        }
        /// <summary>
        /// 判定发放补助奖励当月是否存在申请记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int IsRepeat(string id)
        {
            // datediff(month, ...) = 0 counts the user's records created in the same calendar
            // month as the database's current date.
            string sql = @"SELECT COUNT(*) FROM DriverAwardRecord WHERE userId=@0 AND (datediff(month,createTime,getdate())=0)";
            return ExecuteScalar<int>(sql, id);
        }
		/// <summary>
		/// Pushes a system notice to the driver, with the amount string m placed into the text
		/// unformatted.
		/// </summary>
		public  void SendPassMessage(UserBusiness user,string m)
		{
			new MessageService().AddMsg(new AddMsgInput()
			{
				Content = "您的车贴补助发放已同意，补助金额为：" + m,
				Title = "您的车贴补助发放已同意",
				MessageType = MessageType.system_notice,
				UserId = user.id,
				OrderNo = "1",
				MsgGetType = MsgGetType.region,
				SendType = MsgSendType.push

			});
		}
	}
}

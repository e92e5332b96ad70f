/*
 * Records and queries WorkerTelAccountLog entries. It provides paged listings, a SUM of amount
 * under a key/value filter dictionary, lookups by user and trade number, and inserts for
 * membership-fee and contact-fee payments. Page and GetPlatformDriverUserVipIncome map recognised
 * dictionary keys to parameterised AND clauses, while GetList places the caller's where and order
 * text into the statement as given. UserAwardStatusRecord looks for an existing row with the same
 * user and trade number before saving. PayContactFee holds a static lock, raises the user's
 * contactCount and inserts a log row inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using WxPayAPI;
using Newtonsoft.Json;
using System.Data.SqlClient;
using static System.Net.Mime.MediaTypeNames;
using Garletix.Common;
using System.Web.Configuration;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 服务类
    /// </summary>
    public class WorkerTelAccountLogService : ServiceBase<WorkerTelAccountLog>
    {
        /// <summary>
        /// Empty where or order text falls back to 1=1 and "id desc". For example GetList(20, 2,
        /// null, null, out n) fetches page 2 of 20 rows ordered by id descending, and n receives
        /// TotalItems from that page.
        /// </summary>
        public Page<WorkerTelAccountLog> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            var result = Page(page, pageSize, string.Format("select  * from WorkerTelAccountLog a where {0} order by {1}", _strWhere, _orderby));
            totalCount = result.TotalItems;
            return result;
        }

        /// <summary>
        /// 账户交易数据检索（分页）
        /// </summary>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="query">查询条件</param>
        /// <returns></returns>
        public Page<WorkerTelAccountLog> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            var wheresql = @" WHERE 1=1 ";
            var parmsList = new List<object>();
            // Each accepted key appends one clause whose placeholder is the running index, and its
            // value is added to parmsList at that same position, so @n matches the n-th parameter.
            // For example {userid:U, star:S} gives " AND userid=@0 AND createTime>=@1" with
            // parameters [U, S].
            if (query.Count > 0)
            {
                var index = 0;

                foreach (var condition in query)
                {
                    // Keys are lowered before matching. star and end bound createTime inclusively,
                    // cartype filters through a subquery on Usertbl, and city matches as a
                    // substring.
                    switch (condition.Key.ToLower())
                    {
                        case "userid":
                            wheresql += string.Format(" AND userid=@{0}", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        case "star":
                            wheresql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        case "end":
                            wheresql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        case "cartype":
                            wheresql += string.Format(" AND userId in (SELECT id FROM [Usertbl] WHERE  cartype=@{0}) ", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        case "city":
                            wheresql += string.Format(" AND city like '%'+@{0}+'%' ", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        // Any other key becomes the column name in a LIKE substring match. When
                        // its value is empty, the key adds no clause and index does not advance.
                        default:
                            if (!String.IsNullOrEmpty(condition.Value))
                            {
                                wheresql += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, index);
                                index++;
                                parmsList.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            // orderby follows the last condition directly, so it must carry its own "order by"
            // keyword or be empty.
            wheresql += orderby;
            return DbHelper.CurrentDb.Page<WorkerTelAccountLog>(pageIndex, pageSize, wheresql, parmsList.ToArray());
        }

        /// <summary>
        /// 平台代理会员费 总收入（平台会员费+司机会员费+平台会员返利2.8+平台销售打车费-会员费返利-税点）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetPlatformDriverUserVipIncome(Dictionary<string, string> query)
        {
            // Uses the same key-to-clause mapping as Page but inside a SUM(amount) query with no
            // ordering or paging, so an empty dictionary sums every row.
            var wheresql = @" SELECT SUM(amount) FROM WorkerTelAccountLog  WHERE 1=1 ";
            var parmsList = new List<object>();
            if (query.Count > 0)
            {
                var index = 0;

                foreach (var condition in query)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "userid":
                            wheresql += string.Format(" AND userid=@{0}", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        case "star":
                            wheresql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        case "end":
                            wheresql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        case "cartype":
                            wheresql += string.Format(" AND userId in (SELECT id FROM [Usertbl] WHERE  cartype=@{0}) ", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        case "city":
                            wheresql += string.Format(" AND city like '%'+@{0}+'%' ", index);
                            index++;
                            parmsList.Add(condition.Value);
                            break;
                        default:
                            if (!String.IsNullOrEmpty(condition.Value))
                            {
                                wheresql += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, index);
                                index++;
                                parmsList.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            return ExecuteScalar<decimal>(wheresql, parmsList.ToArray());

        }

        /// <summary>
        /// 用户缴纳会员费履历
        /// </summary>
        /// <param name="userId"></param>
        public void UserAwardStatusRecord(string trade_no, string order_no, string total_fee, string userId)
        {
            // A missing fee becomes "0" so decimal.Parse gets a number. A non-numeric fee or a
            // userId that is not a GUID still throws while the model is built, before the
            // duplicate check.
            if (string.IsNullOrEmpty(total_fee))
                total_fee = "0";
            var model = new WorkerTelAccountLog
            {
                orderTradeNo = trade_no,
                remorks = "会员费缴纳",
                status = 0,
                type = 0,
                userId = Guid.Parse(userId),
                amount = decimal.Parse(total_fee),
                createTime = DateTime.Now
            };
            // Saves only when no row exists for this user and trade number, so a repeated call
            // with the same trade_no adds no second record.
            if (GetInfoByUserIdAndOrderTradeNo(userId,trade_no)== null)
            {
                this.Save(model);
                WxPayAPI.Log.Info("AlipayNotifyUserAward", "会员费缴纳履历记录成功 ", "");
            }
        }

        /// <summary>
        /// 履历日志查询
        /// </summary>
        /// <param name="userId"></param>
        public WorkerTelAccountLog GetInfoByUserIdAndOrderTradeNo(string userId,string trade_no)
        {
           return ExecuteScalar(@"SELECT * FROM dbo.WorkerTelAccountLog WHERE userId =@0 AND orderTradeNo=@1", userId,trade_no);
        }

        public WorkerTelAccountLog GetInfoByOrderTradeNo(string trade_no)
        {
            // Matches on trade number alone across all users and returns the first row found.
            return FirstOrDefault(@"SELECT * FROM dbo.WorkerTelAccountLog WHERE orderTradeNo=@0",  trade_no);
        }
        /// <summary>
        /// Static, so every instance of this service in the process shares this lock for
        /// PayContactFee.
        /// </summary>
        private static object lockPayBargainOrderObject = new object();

        //查看或者获取客户联系方式
        public bool PayContactFee(string orderNo,int type, string transNo, string uid, decimal amount)
        {
            lock (lockPayBargainOrderObject)
            {
                try
                {
                    var model = new UsertblService().FirstOrDefault("where id=@0", uid);
                    // A user whose contactCount is already 1 or more gets true at once, with no
                    // log row. Otherwise the count is raised by one in memory and written later by
                    // the Save inside the transaction.
                    if (model.contactCount >= 1)
                    {
                        return true; //缴纳查看费
                    }

                    model.contactCount = model.contactCount + 1;

   
                    // The log insert and the user save commit together at CompleteTransaction. Any
                    // exception is logged, the transaction is aborted and false is returned.
                    DbHelper.CurrentDb.BeginTransaction();
                    var freeAmout = amount;
            
          
                    // The row records type 1, status 1, payType 1, the user's city and an empty
                    // GroupSettingId, with amount taken unchanged from the argument.
                    new WorkerTelAccountLogService().Insert(new WorkerTelAccountLog { orderTradeNo=orderNo, userId = Guid.Parse(uid), type = 1, city = model.city,
                        status = 1, amount = freeAmout, payType = 1, remorks = "用户联系费用", GroupSettingId = Guid.Empty, createTime = DateTime.Now });
                    DbHelper.CurrentDb.Save(model);

                    DbHelper.CurrentDb.CompleteTransaction();
                    return true;
                }
                catch (Exception e)
                {
                    WxPayAPI.Log.Error("paycontactfee", e.Message + e.StackTrace);

                    DbHelper.CurrentDb.AbortTransaction();
                    return false;
                }
            }

        }

        public List<WorkerTelAccountLog> GetInfoByUserId(string userId)
        {
            // Lists all of the user's rows, newest first.
            return Query<WorkerTelAccountLog>(@"SELECT * FROM dbo.WorkerTelAccountLog WHERE userId =@0 order by createtime desc", userId).ToList();
        }
        public List<WorkerTelAccountLog> GetCyrivoGetRecordByUserId(string userId)
        {
            // Returns at most the 20 newest type-3 rows for the user.
            return Query<WorkerTelAccountLog>(@"SELECT top 20 * FROM dbo.WorkerTelAccountLog WHERE userId =@0 and type=3  order by createtime desc", userId).ToList();
        }
        public int GetCyrivoTotalCountByUserId(string userId)
        {
          // Adds up amount over the same type-3 rows that GetCyrivoGetRecordByUserId lists,
          // without its 20-row limit, and reads the result as int.
          return   ExecuteScalar<int>(@"SELECT sum(amount) FROM dbo.WorkerTelAccountLog WHERE userId =@0 and type=3 ", userId);
        }
    }

}

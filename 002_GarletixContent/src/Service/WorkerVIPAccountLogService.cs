/*
 * Reads and writes WorkerVIPAccountLog, the log of membership fee payments. It provides filtered
 * paging, income and refund sums, lookups by trade number, and a guarded insert for a payment.
 * Page, GetPlatformDriverUserVipIncome and GetPlatformRefundVipIncome turn the same filter keys
 * into WHERE fragments with positional placeholders; the refund sum starts from a fixed status=2
 * condition. UserAwardStatusRecord inserts only after GetInfoByUserIdAndOrderTradeNo finds nothing
 * for the same user and trade number, and then logs through WxPayAPI.Log. Caller-supplied column
 * names and sort clauses go through QuoteColumn and OrderByClause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Content.Model;
using Garletix.Repository;
using WxPayAPI;

namespace Garletix.Content.Service
{
        public class WorkerVIPAccountLogService : ServiceBase<WorkerVIPAccountLog>
    {
        public Page<WorkerVIPAccountLog> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            var sql = " WHERE 1=1 ";
            var args = new List<object>();
            if (query.Count > 0)
            {
                // index tracks the next @n. Each case that adds to args must advance it by exactly
                // one so the numbers keep matching args positions.
                int index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        // Matches userid exactly, unlike the contains match used in the default
                        // case.
                        case "userid":
                            sql += string.Format($" AND userid=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            sql += string.Format($" AND createTime>=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format($" AND createTime<=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "workertype":
                            // Filters through UserWorker, keeping rows whose userId belongs to a
                            // worker of the given workertype.
                            sql += string.Format($" AND userId in (SELECT id FROM [UserWorker] WHERE  workertype=@{index}) ");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "city":
                            // Does a contains match on this table's own city column.
                            sql += string.Format($" AND city like '%'+@{index}+'%' ");
                            index++;
                            args.Add(item.Value);
                            break;
                        default:
                            // Other keys become bracket-quoted column names matched with LIKE.
                            // Empty or null values add nothing.
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format($" AND {QuoteColumn(item.Key)} like '%'+@{index}+'%' ");
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // Throws ArgumentException for a sort string that is not a plain column list. Null or
            // blank adds no ordering.
            sql += OrderByClause(orderby);
            return DbHelper.CurrentDb.Page<WorkerVIPAccountLog>(pageIndex, pageSize, sql, args.ToArray());
        }

        /// <summary>
        /// 车主套餐利润
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetPlatformDriverUserVipIncome(Dictionary<string, string> query)
        {
            // SUM over no matching rows yields NULL in SQL Server; ISNULL turns that into 0 when the
            // filters exclude everything.
            var sql = " SELECT ISNULL(SUM(amount),0) FROM WorkerVIPAccountLog  WHERE 1=1 ";
            var args = new List<object>();
            if (query.Count > 0)
            {
                int index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "userid":
                            sql += string.Format($" AND userid=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            sql += string.Format($" AND createTime>=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format($" AND createTime<=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "workertype":
                            sql += string.Format($" AND userId in (SELECT id FROM [UserWorker] WHERE  workertype=@{index}) ");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "city":
                            sql += string.Format($" AND city like '%'+@{index}+'%' ");
                            index++;
                            args.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format($" AND {QuoteColumn(item.Key)} like '%'+@{index}+'%' ");
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // With an empty dictionary, this sums amount over the whole table.
            return ExecuteScalar<decimal>(sql, args.ToArray());
        }

        /// <summary>
        /// 根据订单no查询打车VIP订阅订单
        /// </summary>
        /// <param name="nos"></param>
        /// <returns></returns>
        public List<WorkerVIPAccountLog> GetListByNo(List<string> nos)
        {
            // An empty list throws before any SQL is built, because an empty IN list is not valid
            // SQL. A null list throws from Any().
            if (!nos.Any())
            {
                throw new Exception("请选择订单");
            }
            var sqlor = new List<string>();
            var args = new List<object>();
            foreach (var item in nos)
            {
                // The placeholder number is taken from args.Count before the add, so it always
                // matches that value's position; for example, ["A","B"] gives "in (@0,@1)".
                sqlor.Add("@" + args.Count);
                args.Add(item);
            }
            // GETDATE()-90 subtracts 90 days, so only records created in the last 90 days are
            // returned. Trade numbers older than that are left out without any error.
            var where = $"where orderTradeNo in ({string.Join(",", sqlor)}) and createTime>GETDATE()-90";
            return DbHelper.CurrentDb.Query<WorkerVIPAccountLog>(where, args.ToArray()).ToList();
        }

        /// <summary>
        /// 获取没有开票订单
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<WorkerVIPAccountLog> GetNoInvoiceOrderList(string userId, int page, int pageSize)
        {
            // Returns the user's records with isInvoice 0 and status 1 from the last 90 days,
            // newest first. Only this WHERE-and-ORDER fragment is passed to Page.
            string sql = " where userid=@0 and isInvoice=0 and status=1    and createTime>GETDATE()-90 order by createTime desc";
            return DbHelper.CurrentDb.Page<WorkerVIPAccountLog>(page, pageSize, sql, userId);
        }

        /// <summary>
        /// 平台月度货车会员订单数量
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public int GeWorkerMonthVipCount(DateTime dt1, DateTime dt2)
        {
            // Uses a half-open range [dt1, dt2), so consecutive monthly ranges count each record
            // exactly once.
            string sql = "SELECT COUNT(*) FROM dbo.[WorkerVIPAccountLog] WHERE createTime>=@0 and  createTime<@1";
            return ExecuteScalar<int>(sql, dt1, dt2);
        }

        /// <summary>
        /// 平台月度货车会员金额
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public decimal GeWorkerMonthVipAmount(DateTime dt1, DateTime dt2)
        {
            // ISNULL returns 0 for a range with no rows. The range is the same half-open one as in
            // GeWorkerMonthVipCount.
            string sql = "SELECT ISNULL(sum(amount),0) FROM dbo.[WorkerVIPAccountLog] WHERE createTime>=@0 and  createTime<@1";
            return ExecuteScalar<decimal>(sql, dt1, dt2);
        }

        /// <summary>
        /// 车主套餐退款金额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetPlatformRefundVipIncome(Dictionary<string, string> query)
        {
            // status=2 is fixed, so every filter added below can only narrow the set of refunded
            // records.
            var sql = " SELECT SUM(amount) FROM WorkerVIPAccountLog  WHERE status=2 ";
            var args = new List<object>();
            if (query.Count > 0)
            {
                int index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "userid":
                            sql += string.Format($" AND userid=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "star":
                            sql += string.Format($" AND createTime>=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format($" AND createTime<=@{index}");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "workertype":
                            sql += string.Format($" AND userId in (SELECT id FROM [UserWorker] WHERE  workertype=@{index}) ");
                            index++;
                            args.Add(item.Value);
                            break;
                        case "city":
                            sql += string.Format($" AND city like '%'+@{index}+'%' ");
                            index++;
                            args.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format($" AND {QuoteColumn(item.Key)} like '%'+@{index}+'%' ");
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            return ExecuteScalar<decimal>(sql, args.ToArray());
        }

        /// <summary>
        /// An empty total_fee counts as 0. userId must be a Guid string and total_fee a decimal
        /// string; otherwise Guid.Parse or decimal.Parse throws FormatException before anything is
        /// saved.
        /// </summary>
        public void UserAwardStatusRecord(string trade_no, string order_no, string total_fee, string userId)
        {
            if (string.IsNullOrEmpty(total_fee))
            {
                total_fee = "0";
            }
            WorkerVIPAccountLog gpalModel = new WorkerVIPAccountLog()
            {
                orderTradeNo = trade_no,
                remorks = "会员费缴纳",
                status = 0,
                type = 0,
                userId = Guid.Parse(userId),
                amount = decimal.Parse(total_fee),
                createTime = DateTime.Now,
            };
            //当前账户操作成功，记录账户的操作记录
            if (GetInfoByUserIdAndOrderTradeNo(userId, trade_no) == null)
            {
                // Saves only when no record exists for this user and trade number, so repeated
                // calls with the same pair store one row and log once.
                Save(gpalModel);
                WxPayAPI.Log.Info("AlipayNotifyUserAward", "会员费缴纳履历记录成功 ", "");
            }
        }
        /// <summary>
        /// 根据用户ID和订单Trade_no获取履历
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="trade_no"></param>
        /// <returns></returns>
        public WorkerVIPAccountLog GetInfoByUserIdAndOrderTradeNo(string userId, string trade_no)
        {
            // Matches both userId and orderTradeNo. UserAwardStatusRecord treats a null result as
            // "not yet recorded".
            string sql = "SELECT * FROM dbo.WorkerVIPAccountLog WHERE userId =@0 AND orderTradeNo=@1";
            return ExecuteScalar(sql, userId, trade_no);
        }

        /// <summary>
        /// 根据  Trade_no获取履历
        /// </summary>
        /// <param name="trade_no"></param>
        /// <returns></returns>
        public WorkerVIPAccountLog GetInfoByOrderTradeNo(string trade_no)
        {
            // Matches on trade number alone, across all users, and returns the first match with no
            // ordering.
            string sql = "SELECT * FROM dbo.WorkerVIPAccountLog WHERE  orderTradeNo=@0";
            return FirstOrDefault(sql,  trade_no);
        }

        /// <summary>
        /// Brackets the key and doubles any "]"; for example, "a]b" becomes "[a]]b]".
        /// </summary>
        private static string QuoteColumn(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Null or blank passes through. Anything other than "order by" over plain, optionally
        /// bracketed columns with optional asc or desc throws ArgumentException.
        /// </summary>
        private static string OrderByClause(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
            {
                return orderby;
            }
            if (!Regex.IsMatch(orderby, @"^\s*order\s+by\s+(\[?\w+\]?\.)?\[?\w+\]?(\s+(asc|desc))?(\s*,\s*(\[?\w+\]?\.)?\[?\w+\]?(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("invalid order by clause", nameof(orderby));
            }
            return orderby;
        }

    }
}

/*
 * Reads and writes UserVIPAccountLog rows, which record membership fee payments per user with an
 * amount, a trade number and a creation time. Page and GetPlatformDriverUserVipIncome build the
 * same filter from a key/value dictionary, one to return a paged list and the other to sum the
 * amounts. UserAwardStatusRecord stores a fee payment after using GetInfoByUserIdAndOrderTradeNo
 * to check that the same user and trade number are not already recorded. The last two methods
 * count and sum payments within a time window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using WxPayAPI;

namespace Garletix.Content.Service
{
    public class UserVIPAccountLogService : ServiceBase<UserVIPAccountLog>
    {
        public Page<UserVIPAccountLog> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // WHERE 1=1 lets every filter be appended the same way, as an AND clause.
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (query.Count > 0)
            {
                // i numbers the placeholders in step with parms, so @n always refers to the nth
                // added value.
                int i = 0;
                foreach (KeyValuePair<string, string> keywordPair in query)
                {
                    switch (keywordPair.Key.ToLower())
                    {
                        // The named keys below are appended even when their value is empty, unlike
                        // the default branch, which skips empty values.
                        case "userid":
                            sql += string.Format(" AND userid=@{0}", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        case "cartype":
                            // cartype filters by the car type of the matching UserBusiness row
                            // rather than by a column of the log table.
                            sql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE  cartype=@{0}) ", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%' ", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        default://模糊查询其他字段
                            if (!string.IsNullOrEmpty(keywordPair.Value))
                            {
                                // Any other key is wrapped in brackets as a column name, with ]
                                // doubled so the key stays one bracketed identifier; the value is
                                // matched as a substring.
                                sql += string.Format(" AND [{0}] like '%'+@{1}+'%' ", keywordPair.Key.Replace("]", "]]"), i);
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended verbatim, so it must supply its own leading space and ORDER BY
            // keyword, or be empty.
            sql += orderby;
            // Page receives only the WHERE and ORDER BY text plus the parameters, and returns the
            // requested page of log rows.
            return DbHelper.CurrentDb.Page<UserVIPAccountLog>(pageIndex, pageSize, sql, parms.ToArray());
        }
        public decimal GetPlatformDriverUserVipIncome(Dictionary<string, string> query)
        {
            // Applies the same filters as Page, but sums the amount column instead of listing
            // rows.
            string sql = " SELECT SUM(amount) FROM UserVIPAccountLog  WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (query.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, string> keywordPair in query)
                {
                    switch (keywordPair.Key.ToLower())
                    {
                        case "userid":
                            sql += string.Format(" AND userid=@{0}", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        case "cartype":
                            sql += string.Format(" AND userId in (SELECT id FROM [UserBusiness] WHERE  cartype=@{0}) ", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%' ", i);
                            i++;
                            parms.Add(keywordPair.Value);
                            break;
                        default://模糊查询其他字段
                            if (!string.IsNullOrEmpty(keywordPair.Value))
                            {
                                sql += string.Format(" AND [{0}] like '%'+@{1}+'%' ", keywordPair.Key.Replace("]", "]]"), i);
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                    }
                }
            }
            return ExecuteScalar<decimal>(sql, parms.ToArray());
        }
        /// <summary>
        /// 用户会员费履历记录
        /// </summary>
        /// <param name="trade_no"></param>
        /// <param name="order_no"></param>
        /// <param name="total_fee"></param>
        /// <param name="userId"></param>
        public void UserAwardStatusRecord(string trade_no, string order_no, string total_fee, string userId)
        {
            // An empty fee is stored as 0. A non-numeric fee makes Decimal.Parse throw, and a
            // userId that is not a Guid makes Guid.Parse throw; both happen before any lookup.
            if (string.IsNullOrEmpty(total_fee))
            {
                total_fee = "0";
            }
            // Every record made here has status 0, type 0, a fixed remark and the current local
            // time.
            var model = new UserVIPAccountLog()
            {
                orderTradeNo = trade_no,
                remorks = "会员费缴纳",
                status = 0,
                type = 0,
                userId = Guid.Parse(userId),
                amount = Decimal.Parse(total_fee),
                createTime = DateTime.Now
            };
            //验证订单是否存在，存在则不继续添加
            var orderstatue = GetInfoByUserIdAndOrderTradeNo(userId, trade_no);
            // The insert happens only when no row with this user and trade number exists, so a
            // repeated call with the same trade number adds nothing.
            if (orderstatue == null)
            {
                Save(model);
                Log.Info("AlipayNotifyUserAward", "会员费缴纳履历记录成功 ", "");
            }
        }
        /// <summary>
        /// 查询该用户交费记录
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="trade_no"></param>
        /// <returns></returns>
        public UserVIPAccountLog GetInfoByUserIdAndOrderTradeNo(string userId, string trade_no)
        {
            string sql = "SELECT * FROM dbo.UserVIPAccountLog WHERE userId =@0 AND orderTradeNo=@1";
            // Matches on both userId and orderTradeNo; UserAwardStatusRecord treats a null result
            // as not yet recorded.
            return ExecuteScalar(sql, userId, trade_no);
        }
        /// <summary>
        /// 统计司机当前月度会员总数
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public int GeDriverMonthVipCount(DateTime dt1, DateTime dt2)
        {
            // The window includes dt1 and excludes dt2, so consecutive windows that share a bound
            // count each row once. All log rows count, whatever their type or status.
            string sql = "SELECT COUNT(*) FROM dbo.[UserVIPAccountLog] WHERE createTime>=@0 and  createTime<@1";
            return ExecuteScalar<int>(sql, dt1, dt2);
        }
        /// <summary>
        /// 统计司机当前月度会员总收费
        /// </summary>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <returns></returns>
        public decimal GeWorkerMonthVipAmount(DateTime dt1, DateTime dt2)
        {
            // Uses the same half-open window as the count above.
            string sql = "SELECT sum(amount) FROM dbo.[UserVIPAccountLog] WHERE createTime>=@0 and  createTime<@1";
            return ExecuteScalar<decimal>(sql, dt1, dt2);
        }
    }
}

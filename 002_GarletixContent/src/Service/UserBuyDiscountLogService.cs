/*
 * Stores and queries discount purchase records. Page and GetPlatformDriverUserVipIncome build the
 * same filters from query keys, BuyDiscountRecord skips a user and trade number pair it has
 * already stored, and further lookups work by user, trade number, discount or record id. Known
 * filter keys map to fixed clauses with positional @n placeholders, numbered in the order their
 * values are added to valueList. Unknown keys become LIKE filters only if they name a property of
 * UserBuyDiscountLog. Caller order-by text is checked against the same property list before it is
 * appended.
 */
using System;
using System.Collections.Generic;
using Garletix.Repository;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class UserBuyDiscountLogService : ServiceBase<UserBuyDiscountLog>
    {
        public Garletix.Repository.Page<UserBuyDiscountLog> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            string where = " WHERE 1=1 ";
            var valueList = new List<object>();
            if (query.Count > 0)
            {
                int idx = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        // Unlike the default branch, the named keys here other than end are added
                        // even when their value is empty or null.
                        case "userid":
                            where += string.Format(" AND userid=@{0}", idx);
                            idx++;
                            valueList.Add(item.Value);
                            break;
                        case "star":
                            where += string.Format(" AND createTime>=@{0}", idx);
                            idx++;
                            valueList.Add(item.Value);
                            break;
                        case "end":
                            if (string.IsNullOrEmpty(item.Value)) break;
                            where += string.Format(" AND createTime<=@{0}", idx);
                            idx++;
                            valueList.Add(item.Value);
                            break;
                        case "city":
                            where += string.Format(" AND city like '%'+@{0}+'%' ", idx);
                            idx++;
                            valueList.Add(item.Value ?? string.Empty);
                            break; 
                        default:
                            // The key is written into the SQL text itself, so it is used only
                            // after IsColumn has matched it to a property name.
                            if (!string.IsNullOrEmpty(item.Value) && IsColumn(item.Key))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            where += CheckOrderBy(orderby);
            var result = DbHelper.CurrentDb.Page<UserBuyDiscountLog>(pageIndex, pageSize, where, valueList.ToArray());
            return result;
        }

        /// <summary>
        /// Builds the same filters as Page but on a SUM(amount) query run through ServiceBase's
        /// ExecuteScalar, with no order-by appended. The two switch blocks must be kept in step for
        /// the list and the total to agree.
        /// </summary>
        public decimal GetPlatformDriverUserVipIncome(Dictionary<string, string> query)
        {
            string where = " SELECT SUM(amount) FROM UserBuyDiscountLog  WHERE 1=1 ";
            var valueList = new List<object>();
            if (query.Count > 0)
            {
                int idx = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "userid":
                            where += string.Format(" AND userid=@{0}", idx);
                            idx++;
                            valueList.Add(item.Value);
                            break;
                        case "star":
                            where += string.Format(" AND createTime>=@{0}", idx);
                            idx++;
                            valueList.Add(item.Value);
                            break;
                        case "end":
                            if (string.IsNullOrEmpty(item.Value)) break;
                            where += string.Format(" AND createTime<=@{0}", idx);
                            idx++;
                            valueList.Add(item.Value);
                            break;
                        case "city":
                            where += string.Format(" AND city like '%'+@{0}+'%' ", idx);
                            idx++;
                            valueList.Add(item.Value ?? string.Empty);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value) && IsColumn(item.Key))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, idx);
                                idx++;
                                valueList.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            return this.ExecuteScalar<decimal>(where, valueList.ToArray());
        }

        /// <summary>
        /// Reflection lookup against UserBuyDiscountLog's properties, ignoring case. Both the
        /// default filter branch and CheckOrderBy use it.
        /// </summary>
        private static bool IsColumn(string name)
        {
            return typeof(UserBuyDiscountLog).GetProperties().Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns null or blank input as it is. Otherwise it throws ArgumentException unless the
        /// text is order by followed by comma-separated property names, each with an optional asc
        /// or desc.
        /// </summary>
        private static string CheckOrderBy(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
                return orderby;
            var match = Regex.Match(orderby, @"^\s*order\s+by\s+(.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
                throw new ArgumentException("Invalid order by clause.", "orderby");
            foreach (var part in match.Groups[1].Value.Split(','))
            {
                var tokens = part.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2 || !IsColumn(tokens[0])
                    || (tokens.Length == 2 && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase)))
                    throw new ArgumentException("Invalid order by clause.", "orderby");
            }
            return orderby;
        }

        /// <summary>
        /// 购买搬运卡记录
        /// </summary>
        /// <param name="trade_no"></param>
        /// <param name="order_no"></param>
        /// <param name="total_fee"></param>
        /// <param name="userId"></param>
        /// <param name="discountId"></param>
        /// <param name="minamount"></param>
        /// <param name="amount"></param>
        /// <param name="discountCount"></param>
        public void BuyDiscountRecord(string trade_no, string order_no, string total_fee, string userId, string discountId, decimal minamount, decimal amount, int discountCount)
        {
            // An empty fee is stored as 0. Any other value must parse as a decimal, or
            // decimal.Parse throws before anything is saved.
            if (string.IsNullOrEmpty(total_fee)) { total_fee="0"; }
            
                // The entity, including Guid.Parse of userId and discountId, is built before the
                // duplicate check, so a malformed id throws even for a trade number that is
                // already recorded.
                UserBuyDiscountLog buyDiscount = new UserBuyDiscountLog
                {
                    amount = amount,
                    minAmount = minamount,
                    discountCount = discountCount,
                    payAmount = decimal.Parse(total_fee),
                    orderTradeNo = trade_no,
                    type = 1,
                    userId = Guid.Parse(userId),
                    discountId = Guid.Parse(discountId),
                    status = 0,
                    city = "",
                    payType = 1,
                    remorks = "购买搬运卡",
                    createTime = DateTime.Now

                };
            // A repeated call with the same userId and trade_no saves nothing, so each pair yields
            // one row. The log line is written only when a row is saved.
            if (GetInfoByUserIdAndTradeNo(userId, trade_no) == null)
            {
                this.Save(buyDiscount);
                WxPayAPI.Log.Info("AlipayNotifyWelfareDiscount", "购买搬运卡记录成功 ", "");
            }
        }

        public UserBuyDiscountLog GetInfoByUserIdAndTradeNo(string userId, string trade_no)
        {
            // Filters on both userId and orderTradeNo. BuyDiscountRecord treats a null result as
            // not yet recorded.
            var response = this.ExecuteScalar<UserBuyDiscountLog>("SELECT * FROM dbo.UserBuyDiscountLog WHERE userId=@0 AND orderTradeNo=@1", userId, trade_no);
            return response;
        }


        public Repository.Page<UserBuyDiscountLog> GetBuyDiscountLogList(string userId, int page, int pageSize)
        {
            // Returns one user's records, newest first.
            string where = " where userid=@0   order by createTime desc";
            var result = DbHelper.CurrentDb.Page<UserBuyDiscountLog>(page, pageSize, where, userId);
            return result;
        }


        public UserBuyDiscountLog GetBuyDiscountLog(string userId, string tradeno)
        {
            // When several rows share the trade number, the ordering makes FirstOrDefault return
            // the newest.
            string sql = "SELECT * FROM [UserBuyDiscountLog]  where userid=@0 and orderTradeNo=@1   order by createTime desc";
            var result = this.FirstOrDefault(sql, userId, tradeno);
            return result;
        }

        public UserBuyDiscountLog GetBuyDiscountLogByDisIdAndUser(string userId, string discountId)
        {
            // Only rows with status 1 qualify, and the newest of them is returned. Rows written by
            // BuyDiscountRecord start with status 0, so they are not found here until their status
            // changes.
            string sql = "SELECT * FROM [UserBuyDiscountLog]  where userid=@0 and discountid=@1 and status=1   order by createTime desc";
            var result = this.FirstOrDefault(sql, userId, discountId); ;
            return result;
        }

        public UserBuyDiscountLog GetBuyDiscountLogByLogidAndNo(string UserBuyDiscountLogId, string tradeno)
        {
            // Both the record id and the trade number must match, so an id alone does not fetch a
            // record.
            string sql = "SELECT * FROM [UserBuyDiscountLog]  where id=@0 and orderTradeNo=@1";
            var response = this.FirstOrDefault(sql, UserBuyDiscountLogId, tradeno);
            return response;
        }
    }
}

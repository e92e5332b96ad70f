/*
 * Reads and writes UserShipperChargeLog rows. Page, Page2 and the SUM queries all build a WHERE
 * clause from a dictionary of filters, adding numbered @n placeholders whose values go into parms
 * in the same order. Page covers paytype values below 3, Page2 and GetUserUseAmount cover paytype
 * 7, and the payamount sums cover payType 1. ShipperChargeRecord saves a charge row only after
 * GetInfoByUserIdAndTradeNo finds no row with the same user and trade number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 货主充值
    /// </summary>
    public class UserShipperChargeLogService : ServiceBase<UserShipperChargeLog>
    {
        public Page<UserShipperChargeLog> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // This fixed paytype filter is always applied before any dictionary filters.
            var sql = $" WHERE paytype<3 ";
            List<object> parms = new List<object> { };

            if (query.Count > 0)
            {
                // The index advances only when a filter is added, so placeholders stay consecutive
                // from @0.
                var index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        // The userid, star, end and key branches add their filter even when the
                        // value is empty; only the default branch skips empty values.
                        case "userid":
                            sql += string.Format(" AND userid=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "star":
                            // star and end bound createTime inclusively: {userid:U, star:S, end:E}
                            // gives " AND userid=@0 AND createTime>=@1 AND createTime<=@2" with
                            // parms [U,S,E].
                            sql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "key":
                            // key does a contains match on ordertradeno rather than on a column
                            // named key.
                            sql += string.Format(" AND ordertradeno like '%'+@{0}+'%' ", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        default:
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                // Any other key is written in as a column name for a contains
                                // match, as long as its value is non-empty.
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;

                                parms.Add(item.Value);
                            }
                            break;
                    }

                }

            }
            // orderby is appended verbatim, so it must carry its own leading space and ORDER BY
            // keyword, or be empty.
            sql += orderby;

            return DbHelper.CurrentDb.Page<UserShipperChargeLog>(pageIndex, pageSize, sql, parms.ToArray());

        }

        /// <summary>
        /// 提现记录
        /// </summary>
        public Page<UserShipperChargeLog> Page2(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // Apart from the fixed paytype 7 filter, the filter building matches Page, so the same
            // dictionary produces the same extra clauses.
            var sql = $" WHERE paytype=7 ";
            List<object> parms = new List<object> { };

            if (query.Count > 0)
            {
                var index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "userid":
                            sql += string.Format(" AND userid=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "key":
                            sql += string.Format(" AND ordertradeno like '%'+@{0}+'%' ", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        default:
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;

                                parms.Add(item.Value);
                            }
                            break;
                    }

                }

            }
            sql += orderby;

            return DbHelper.CurrentDb.Page<UserShipperChargeLog>(pageIndex, pageSize, sql, parms.ToArray());

        }

        /// <summary>
        /// 用户已用总金额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetUserUseAmount(Dictionary<string, string> query)
        {
            // This sums the amount column for payType 7 rows, the same rows Page2 lists, narrowed
            // by the filters below.
            var sql = " SELECT SUM(amount) FROM UserShipperChargeLog  WHERE  payType=7 ";

            List<object> parms = new List<object> { };

            if (query.Count > 0)
            {
                var index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "city":
                            // city does a contains match, so a value that is part of a longer city
                            // name still matches.
                            sql += string.Format(" AND city like '%'+@{0}+'%' ", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        default:
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;

                                parms.Add(item.Value);
                            }
                            break;
                    }

                }

            }
            // The SQL is a single aggregate, so the scalar is the sum over all matching rows.
            return ExecuteScalar<decimal>(sql, parms.ToArray());
        }


        /// <summary>
        /// 用户总金额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetUserTotalAmount(Dictionary<string, string> query)
        {
            // This sums payamount rather than amount, and only for payType 1 rows.
            var sql = " SELECT SUM(payamount) FROM UserShipperChargeLog  WHERE  payType=1 ";

            List<object> parms = new List<object> { };

            if (query.Count > 0)
            {
                var index = 0;
                foreach (var item in query)
                {
                    // There is no default branch here, so keys other than star, end and city are
                    // ignored and use no placeholder.
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            sql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                            sql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "city":
                            sql += string.Format(" AND city like '%'+@{0}+'%' ", index);
                            index++;
                            parms.Add(item.Value);
                            break;
                    }

                }

            }
            return ExecuteScalar<decimal>(sql, parms.ToArray());

        }


        /// <summary>
        /// 根据企业ID获取总额
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public decimal GetUserTotalAmountByCompanyId( string companyid)
        {
            // The parameter is compared with userId, and amount is summed over every pay type for
            // that user.
            var sql = " SELECT SUM(amount) FROM UserShipperChargeLog  WHERE  userId=@0 ";
            return ExecuteScalar<decimal>(sql,companyid);

        }

        /// <summary>
        /// 用户充值总量
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public int GetUserTotalCount(string userid)
        {
            // The count covers every row for the user, whatever the pay type or status.
            var sql = " SELECT count(1) FROM UserShipperChargeLog  WHERE  userId=@0";
            return ExecuteScalar<int>(sql,userid);
        }

        /// <summary>
        /// 用户充值总金额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public decimal GetUserChareAmount(Dictionary<string, string> query)
        {
            // The same query text as GetUserTotalAmount is used, but here unknown non-empty keys
            // add column contains filters; the interpolated strings produce the same SQL as the
            // string.Format forms above.
            var sql = " SELECT SUM(payamount) FROM UserShipperChargeLog  WHERE  payType=1 ";

            List<object> parms = new List<object> { };

            if (query.Count > 0)
            {
                var index = 0;
                foreach (var item in query)
                {
                    switch (item.Key.ToLower())
                    {
                        case "star":
                            sql +=$" AND createTime>=@{index}";
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "end":
                           sql+= $" AND createTime<=@{index}";
                            index++;
                            parms.Add(item.Value);
                            break;
                        case "city":
                            sql +=$" AND city like '%'+@{index}+'%' ";
                            index++;
                            parms.Add(item.Value);
                            break;
                        default:
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                sql +=$" AND {item.Key} like '%'+@{index}+'%' ";
                                    index++;

                                parms.Add(item.Value);
                            }
                            break;
                    }

                }

            }
            return ExecuteScalar<decimal>(sql, parms.ToArray());
        }

        /// <summary>
        ///货主充值记录写入
        /// </summary>
        public void ShipperChargeRecord(string trade_no, string order_no, string total_fee, string userId)
        {
            // A null or empty fee becomes "0", so decimal.Parse below gets a number; any other
            // non-numeric text still makes decimal.Parse throw.
            if( string.IsNullOrEmpty(total_fee))
            {
                total_fee = "0";
            }
            // The row is built before the duplicate check; Guid.Parse throws if userId is not a
            // valid GUID, and then nothing is saved.
            var model = new UserShipperChargeLog
            {
                orderTradeNo = trade_no,
                remorks = "用户充值",
                status = 0,
                type = 1,
                userId = Guid.Parse(userId),
                amount = decimal.Parse(total_fee),
                createTime = DateTime.Now,
            };

            // Saving happens only when no row has this userId and trade_no, so repeated calls with
            // the same pair store one row.
            if (this.GetInfoByUserIdAndTradeNo(userId, trade_no) == null)
            {
                this.Save(model);
                // The log line is written only when a row was actually saved.
                WxPayAPI.Log.Info("AlipayNotifyShipperCharge", "用户充值记录成功 ", "");

            }
        }

        /// <summary>
        /// 根据流水号获取信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="trade_no"></param>
        /// <returns></returns>
        public UserShipperChargeLog GetInfoByUserIdAndTradeNo(string userId, string trade_no)
        {
            // ShipperChargeRecord tests this result for null to decide whether to save.
            return ExecuteScalar("SELECT * FROM dbo.UserShipperChargeLog WHERE userId=@0 AND orderTradeNo=@1", userId, trade_no);
        }

        /// <summary>
        /// 获取充值记录列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<UserShipperChargeLog> GetShipperChargeLogList(string userId, int page, int pageSize)
        {
            // The user's rows of every pay type are paged newest first, by createTime.
            var sql = $" where userid=@0   order by createTime desc";
            return DbHelper.CurrentDb.Page<UserShipperChargeLog>(page, pageSize, sql, userId);
        }
    }
}

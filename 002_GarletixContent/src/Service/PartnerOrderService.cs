/*
 * Reads partner order rows for paged lists, per-user totals and counts, and all-time sums. It
 * sends fixed or lightly built SQL through DbHelper.CurrentDb or the ServiceBase helpers. Paged
 * queries hand a where string and positional @n arguments to Page, and aggregate methods run
 * ExecuteScalar, most of them inside a try/catch that turns any exception into 0. Order-by text
 * from callers must pass CheckOrderBy, which admits only PartnerOrder property names, before it is
 * appended. The day, month and year totals all use one window shape built from the date part of
 * the given DateTime.
 */
using System;
using System.Collections.Generic;
using Garletix.Repository;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class PartnerOrderService : ServiceBase<PartnerOrder>
    {
         

        /// <summary>
        /// Only the checked order-by text is appended to the always-true WHERE 1=1 base, and
        /// valueList stays empty, so Page gets no positional arguments. A null or blank orderby
        /// leaves the where string as it is, because += with null adds nothing.
        /// </summary>
        public Garletix.Repository.Page<PartnerOrder> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";
            var valueList = new List<object>(); 

            where += CheckOrderBy(orderby);
            var result = DbHelper.CurrentDb.Page<PartnerOrder>(pageIndex, pageSize, where, valueList.ToArray());
            return result;
        }


        /// <summary>
        /// Matches a name against PartnerOrder's public properties, ignoring case, by reflection on
        /// every call. CheckOrderBy relies on this match to decide which text may reach the SQL.
        /// </summary>
        private static bool IsColumn(string name)
        {
            return typeof(PartnerOrder).GetProperties().Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the input unchanged or throws ArgumentException, and never rewrites it. The text
        /// must start with order by and then hold comma-separated items, each one property name
        /// plus an optional asc or desc. For example, "order by createTime desc, id" passes. "order
        /// by createTime desc nulls" fails because it has three tokens. "order by" alone fails the
        /// regex, because (.+?) needs at least one character.
        /// </summary>
        private static string CheckOrderBy(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
                return orderby;
            var match = Regex.Match(orderby, @"^\s*order\s+by\s+(.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
                throw new ArgumentException("Invalid order by clause.", "orderby");
            // An empty item, such as the one after a trailing comma, splits into zero tokens and
            // is rejected.
            foreach (var part in match.Groups[1].Value.Split(','))
            {
                var tokens = part.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2 || !IsColumn(tokens[0])
                    || (tokens.Length == 2 && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase)))
                    throw new ArgumentException("Invalid order by clause.", "orderby");
            }
            return orderby;
        }

        public Repository.Page<PartnerOrder> GetPartnerOrderList(string userId, int page, int pageSize)
        {
            // The single argument fills both @0 placeholders, so the user matches as either
            // parentId or grandpaId; newest rows come first.
            string where = " where parentId=@0 or grandpaId=@0 order by createTime desc";
            var result = DbHelper.CurrentDb.Page<PartnerOrder>(page, pageSize, where, userId);
            return result;
        }

        public Repository.Page<PartnerOrder> GetAllPartnerOrderList(int page, int pageSize)
        {
            string where = " where 1=1 order by createTime desc";
            var result = DbHelper.CurrentDb.Page<PartnerOrder>(page, pageSize, where);
            return result;
        }


        public Repository.Page<PartnerOrder> GetMyPartnerOrderList(string userId, int page, int pageSize)
        {
            // Unlike GetPartnerOrderList, this matches the user against partnerId rather than
            // parentId or grandpaId.
            string where = " where partnerId=@0  order by createTime desc";
            var result = DbHelper.CurrentDb.Page<PartnerOrder>(page, pageSize, where, userId);
            return result;
        }

        /// <summary>
        /// Sums parentBonus over the worker's rows as partnerId. There is no try/catch here, so a
        /// database error reaches the caller, unlike the totals below.
        /// </summary>
        public decimal PartnerFinishedAmount(string workerId)
        {
            string sql = "SELECT sum(parentBonus) FROM dbo.[PartnerOrder] WHERE partnerId=@0 ";
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, workerId);
        }

        /// <summary>
        /// Any exception is caught and turned into 0, so callers can't tell a failed query from a
        /// zero total.
        /// </summary>
        public decimal GetPartnerTotalAmount(string userid)
        {
            try
            {
                string sql = "select  sum(parentBonus) from PartnerOrder where parentId=@0";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        public decimal GetMyTotalAmountByDay(string userid,DateTime daytime)
        {
            try
            {
                // The yyyy-MM-dd format drops the time, so the window runs from midnight of
                // daytime's date to midnight of the next day. With <= at the top, a row stamped
                // exactly at that next midnight is counted too. The last condition also excludes
                // rows before a fixed cutoff timestamp, whatever daytime is.
                string begintime = daytime.ToString("yyyy-MM-dd");
                string endtime = daytime.AddDays(1).ToString("yyyy-MM-dd");
                string sql = "select  sum(payAmount) from PartnerOrder where parentId=@0 and createtime>='"+ begintime + "' and createtime<='"+ endtime + "'  and createtime>'2025-9-9 16:16:00'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        public decimal GetMyTotalAmountByMonth(string userid, DateTime daytime)
        {
            try
            {
                // The window starts at daytime's own date, not the first of its month, so a caller
                // who wants a calendar month must pass the first day. AddMonths clamps to the end
                // of a shorter month: the 31st maps to the 30th when the next month has 30 days.
                string begintime = daytime.ToString("yyyy-MM-dd");
                string endtime = daytime.AddMonths(1).ToString("yyyy-MM-dd");
                string sql = "select  sum(payAmount) from PartnerOrder where parentId=@0 and createtime>='" + begintime + "' and createtime<='" + endtime + "'  and createtime>'2025-9-9 16:16:00'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        public decimal GetMyTotalAmountByYear(string userid, DateTime daytime)
        {
            try
            {
                // AddDays(0) leaves the date as it is, and the window spans 365 days from it,
                // starting on daytime's date rather than on the first day of its year.
                string begintime = daytime.AddDays(0).ToString("yyyy-MM-dd");
                string endtime = daytime.AddDays(365).ToString("yyyy-MM-dd");
                string sql = "select  sum(payAmount) from PartnerOrder where parentId=@0 and createtime>='" + begintime + "' and createtime<='" + endtime + "' and createtime>'2025-9-9 16:16:00'";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }


        public int GetMyTotalCountByDay(string userid, DateTime daytime)
        {
            try
            {
                // Uses the same window as GetMyTotalAmountByDay but counts matching rows instead
                // of summing payAmount.
                string begintime = daytime.ToString("yyyy-MM-dd");
                string endtime = daytime.AddDays(1).ToString("yyyy-MM-dd");
                string sql = "select  count(1) from PartnerOrder where parentId=@0 and createtime>='" + begintime + "' and createtime<='" + endtime + "'  and createtime>'2025-9-9 16:16:00'";
                return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        public int GetMyTotalCountByMonth(string userid, DateTime daytime)
        {
            try
            {
                // Uses the same window as GetMyTotalAmountByMonth and counts rows.
                string begintime = daytime.ToString("yyyy-MM-dd");
                string endtime = daytime.AddMonths(1).ToString("yyyy-MM-dd");
                string sql = "select  count(1) from PartnerOrder where parentId=@0 and createtime>='" + begintime + "' and createtime<='" + endtime + "' and createtime>'2025-9-9 16:16:00'";
                return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        public int GetMyTotalCountByYear(string userid, DateTime daytime)
        {
            try
            {
                // Uses the same 365-day window as GetMyTotalAmountByYear and counts rows.
                string begintime = daytime.ToString("yyyy-MM-dd");
                string endtime = daytime.AddDays(365).ToString("yyyy-MM-dd");
                string sql = "select  count(1) from PartnerOrder where parentId=@0 and createtime>='" + begintime + "' and createtime<='" + endtime + "'  and createtime>'2025-9-9 16:16:00'";
                return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        public decimal GetAllTotalAmount()
        {
            try
            {
                // Sums parentBonus across the whole table with no filter.
                string sql = "select  sum(parentBonus) from PartnerOrder ";
                return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql);
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        public int GetTotalChildOrderCount(string userid)
        {
            try
            {
                // Adds up the stored ordercount values of the user's rows, so the result is the
                // sum of those counts and not the number of rows.
                string sql = "select  sum(ordercount) from PartnerOrder where parentId=@0";
                return DbHelper.CurrentDb.ExecuteScalar<int>(sql, userid);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }


        public int GetFinishOrderCountByTel(string tel)
        {
            try
            {
                // The subquery picks one UserPartner id by phone number. In SQL Server datetime
                // arithmetic, getdate()-30 means 30 days back, so only orders from the last 30
                // days with payamount of at least 100 count. A NULL isWorkerOrder counts as a
                // non-worker order.
                string sql = "select count(1) from PartnerOrder where parentId=(select top 1 id from UserPartner where tel=@0)  and createtime>getdate()-30  and payamount>=100 and (isWorkerOrder!=1  or isWorkerOrder is null) ";
                return DbHelper.CurrentDb.ExecuteScalar<int>(sql, tel);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public int GetFinishMaxOrderCount()
        {
            try
            {
                // Counts qualifying orders per parentId and sorts the groups so that
                // ExecuteScalar's first column of the first row is the highest count. Here
                // isWorkerOrder!=1 alone also drops rows whose isWorkerOrder is NULL, because a
                // comparison with NULL is not true. That makes this filter differ from the one in
                // GetFinishOrderCountByTel.
                string sql = "select  top 1 count(1) cnt from PartnerOrder  where createtime>getdate()-30 and payamount>=100 and isWorkerOrder!=1    group by parentId order by cnt desc";
                return DbHelper.CurrentDb.ExecuteScalar<int>(sql);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }



        /// <summary>
        /// Fetches one order by its Id through ServiceBase's FirstOrDefault.
        /// </summary>
        public PartnerOrder GetModel(Guid id)
        {
            var where = " where Id=@0";
            var entity = this.FirstOrDefault(where, id);
            return entity;
        }
    }
}

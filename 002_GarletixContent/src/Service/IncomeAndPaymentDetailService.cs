/*
 * Builds summary queries over daily finance rows by joining IncomeAndPaymentDetail with
 * PlatformAccountDetail on year, month and day. All three methods accept the same six optional
 * bounds, a lower and an upper bound on each date part, and turn them into numbered parameters in
 * the order the dictionary yields them. GetTotalIncomeAndPaymentModel sums everything into one
 * row. GetTotalIncomeAndPaymentByTime sums per year and month and returns one page of those
 * groups, newest first. GetTotalIncomeAndPaymentCount returns one row per group, so its row count
 * matches the groups being paged.
 */
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 收支
    /// </summary>
    public class IncomeAndPaymentDetailService : ServiceBase<IncomeAndPaymentDetail>
    {
        #region 财务日统计

        /// <summary>
        /// Returns a single row of sums over every matching day, since the query has no GROUP BY.
        /// With no conditions it totals the whole joined table.
        /// </summary>
        public List<TotalIncomeAndPaymentDataDetail> GetTotalIncomeAndPaymentModel(Dictionary<string, string> conditions)
        {
            var sb = new StringBuilder();
            sb.Append(" SELECT SUM(totalRevenueIncome) totalRevenueIncome,SUM(totalOrderNumber) totalOrderNumber,SUM(totalEndorserPayment) totalEndorserPayment,");
            sb.Append(" SUM(totalCarAwardPayment) totalCarAwardPayment,SUM(totalOrderAwardPayment) totalOrderAwardPayment,SUM(totalRecodedAwardPayment) totalRecodedAwardPayment,");
            sb.Append(" SUM(totalVipSheepIncome) totalVipSheepIncome,SUM(totalConponPayment) totalConponPayment,SUM(totalTaxPayment) totalTaxPayment,SUM(totalDriverIncome) totalDriverIncome,");
            sb.Append(" SUM(totalDriverIncomeWathdraw) totalDriverIncomeWathdraw,SUM(totalDriverIncomeDisWathdraw) totalDriverIncomeDisWathdraw,SUM(totalDriverBondMoney) totalDriverBondMoney,");
            sb.Append(" SUM(totalDriverBondMoneyWathdraw) totalDriverBondMoneyWathdraw,SUM(totalDriverBondMoneyDisWathdraw) totalDriverBondMoneyDisWathdraw   FROM IncomeAndPaymentDetail IA ");
            // The inner join keeps only days present in both tables, so a day recorded in only one
            // of them is left out of every sum.
            sb.Append(" INNER JOIN PlatformAccountDetail PA ON IA.yearDate=PA.yearDate AND IA.monthDate=PA.monthDate AND IA.dayDate=PA.dayDate WHERE 1=1 ");

            var values = new List<object>();
            // conditions must not be null; an empty dictionary applies no filter. Each bound
            // applies to a separate date part, not to a combined date. A lower year bound Y
            // together with a lower month bound 6 also drops months 1 to 5 of every later year.
            if (conditions.Count > 0)
            {
                // Placeholders are numbered from @0 in the order filters are added. A skipped
                // empty value does not use a number.
                var i = 0;
                foreach (var condition in conditions)
                {
                    // Keys are matched ignoring case by lower-casing them, and unrecognised keys
                    // are ignored.
                    switch (condition.Key.ToLower())
                    {
                        case "yeardatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                // The value is passed as the original string from the dictionary.
                                sb.Append(" AND IA.yearDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "monthdatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.monthDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "daydatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.dayDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "yeardateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.yearDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "monthdateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.monthDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "daydateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.dayDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                    }
                }
            }

            // Without GROUP BY, SQL aggregates still produce one row when nothing matches, with
            // null sums. The list therefore normally holds exactly one row.
            var result = Query<TotalIncomeAndPaymentDataDetail>(sb.ToString(), values.ToArray()).ToList();

            return result;
        }


        /// <summary>
        /// Pages month groups newest first. The inner query sums by year and month and numbers the
        /// groups with ROW_NUMBER. The outer query then keeps TOP pageSize rows after the first
        /// (page-1)*pageSize. For page 3 and pageSize 10 that is numberIndex 21 to 30.
        /// </summary>
        public List<TotalIncomeAndPaymentDataDetail> GetTotalIncomeAndPaymentByTime(int page, int pageSize, Dictionary<string, string> conditions)
        {
            var sb = new StringBuilder();
            // @1 is pageSize. The first two placeholders are reserved for the paging values.
            sb.Append(" SELECT TOP (@1) * FROM (");
            sb.Append(" SELECT SUM(totalRevenueIncome) totalRevenueIncome,SUM(totalOrderNumber) totalOrderNumber,SUM(totalEndorserPayment) totalEndorserPayment,");
            sb.Append(" SUM(totalCarAwardPayment) totalCarAwardPayment,SUM(totalOrderAwardPayment) totalOrderAwardPayment,SUM(totalRecodedAwardPayment) totalRecodedAwardPayment,");
            sb.Append(" SUM(totalVipSheepIncome) totalVipSheepIncome,SUM(totalConponPayment) totalConponPayment,SUM(totalTaxPayment) totalTaxPayment,SUM(totalDriverIncome) totalDriverIncome,");
            sb.Append(" SUM(totalDriverIncomeWathdraw) totalDriverIncomeWathdraw,SUM(totalDriverIncomeDisWathdraw) totalDriverIncomeDisWathdraw,SUM(totalDriverBondMoney) totalDriverBondMoney,");
            sb.Append(" SUM(totalDriverBondMoneyWathdraw) totalDriverBondMoneyWathdraw,SUM(totalDriverBondMoneyDisWathdraw) totalDriverBondMoneyDisWathdraw,IA.yearDate,IA.monthDate,");
            // ROW_NUMBER is evaluated after grouping, so it numbers year-month groups rather than
            // days.
            sb.Append(" ROW_NUMBER() OVER(ORDER BY IA.yearDate desc,IA.monthDate desc) numberIndex  FROM IncomeAndPaymentDetail IA");
            sb.Append(" INNER JOIN PlatformAccountDetail PA ON IA.yearDate=PA.yearDate AND IA.monthDate=PA.monthDate AND IA.dayDate=PA.dayDate WHERE 1=1 ");
            // Seeding values with page and pageSize makes them @0 and @1. That is why filter
            // numbering below starts at values.Count, which is 2.
            var values = new List<object> { page, pageSize };
            if (conditions.Count > 0)
            {
                var i = values.Count;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "yeardatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                // A lone yearDateStar becomes 'IA.yearDate>=@2' with values
                                // holding page, pageSize and that value.
                                sb.Append(" AND IA.yearDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "monthdatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.monthDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "daydatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.dayDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "yeardateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.yearDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "monthdateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.monthDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "daydateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.dayDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            // Filters are appended before GROUP BY, so they limit which days are summed. The
            // grouping must follow all of them.
            sb.Append(" GROUP BY IA.yearDate,IA.monthDate");
            // Pages start at 1, and page 1 gives numberIndex > 0. For page 0 or below the lower
            // bound falls under 1, so every group qualifies and TOP still caps the result at
            // pageSize rows.
            sb.Append(" ) AS TAB WHERE numberIndex>((@0-1)*@1) ORDER BY numberIndex");

            // Rows come back ordered by numberIndex, which means newest year and month first.
            var result = Query<TotalIncomeAndPaymentDataDetail>(sb.ToString(), values.ToArray()).ToList();

            return result;
        }

        /// <summary>
        /// Returns one row per year-month group instead of a single total. With the same
        /// conditions, the number of rows equals the number of groups
        /// GetTotalIncomeAndPaymentByTime pages over.
        /// </summary>
        public List<TotalIncomeAndPaymentDataDetail> GetTotalIncomeAndPaymentCount(Dictionary<string, string> conditions)
        {
            var sb = new StringBuilder();
            // COUNT(1) counts joined day rows within each group and has no alias. ROW_NUMBER
            // numbers the groups as in the paged query.
            sb.Append("SELECT COUNT(1),");
            sb.Append(" ROW_NUMBER() OVER(ORDER BY IA.yearDate desc,IA.monthDate desc) numberIndex  FROM IncomeAndPaymentDetail IA");
            sb.Append(" INNER JOIN PlatformAccountDetail PA ON IA.yearDate=PA.yearDate AND IA.monthDate=PA.monthDate AND IA.dayDate=PA.dayDate WHERE 1=1 ");
            var values = new List<object>();
            if (conditions.Count > 0)
            {
                // Numbering starts at @0 here because no paging values come first, unlike in the
                // paged query.
                var i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "yeardatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.yearDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "monthdatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.monthDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "daydatestar":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.dayDate>=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "yeardateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.yearDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "monthdateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.monthDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                        case "daydateend":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sb.Append(" AND IA.dayDate<=@" + i);
                                i++;
                                values.Add(condition.Value);
                            }
                            break;
                    }
                }
            }
            // Uses the same grouping as the paged query, so for equal conditions both see the same
            // set of month groups.
            sb.Append(" GROUP BY IA.yearDate,IA.monthDate");

            var result = Query<TotalIncomeAndPaymentDataDetail>(sb.ToString(), values.ToArray()).ToList();

            return result;
        }

        #endregion

    }
}

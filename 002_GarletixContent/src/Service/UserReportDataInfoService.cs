/*
 * Builds reporting queries over UserReportDataInfo rows, which carry a user type, a device system
 * type, a city, a car type, and the year, month, day and hour in separate columns.
 * GetDifferTimeUserDataInfo counts rows in twelve two-hour buckets and passes its filter
 * dictionary to ConditionalMatching. ConditionalMatching appends AND clauses and fills a
 * positional parameter list in step. DateKey and GetConditionValue help it fold separate year,
 * month and day filters into one comparable number. The other methods run fixed queries for city
 * rankings, car type counts per city, daily and monthly registrations, and the overall total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Repository;
using Garletix.Content.Model;
namespace Garletix.Content.Service
{
    public class UserReportDataInfoService : ServiceBase<UserReportDataInfo>
    {
        /// <summary>
        /// 查询24小时数据
        /// </summary>
        /// <param name="conditions"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<DifferentTimePeriods> GetDifferTimeUserDataInfo(Dictionary<string, string> conditions, int type, int devicesSysType)
        {
            // Each bucket counts rows whose userHourDate falls in a half-open two-hour range, so
            // hour 13 lands only in seventhTime; values outside 0 to 23 count in no bucket.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(" SELECT ");
            sb.Append(" SUM(CASE WHEN userHourDate>=0 AND  userHourDate<2 THEN 1 ELSE 0 END) AS firstTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=2 AND  userHourDate<4 THEN 1 ELSE 0 END) AS secondTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=4 AND  userHourDate<6 THEN 1 ELSE 0 END) AS thirdTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=6 AND  userHourDate<8 THEN 1 ELSE 0 END) AS fourthTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=8 AND  userHourDate<10 THEN 1 ELSE 0 END) AS fivethTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=10 AND  userHourDate<12 THEN 1 ELSE 0 END) AS sixthTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=12 AND  userHourDate<14 THEN 1 ELSE 0 END) AS seventhTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=14 AND  userHourDate<16 THEN 1 ELSE 0 END) AS eighthTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=16 AND  userHourDate<18 THEN 1 ELSE 0 END) AS ninthTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=18 AND  userHourDate<20 THEN 1 ELSE 0 END) AS tenthTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=20 AND  userHourDate<22 THEN 1 ELSE 0 END) AS eleventhTime,");
            sb.Append(" SUM(CASE WHEN userHourDate>=22 AND  userHourDate<24 THEN 1 ELSE 0 END) AS twelfthTime");
            // type 1 selects userType 1 and any other value selects userType 2; devicesSysType 2
            // keeps 2 and any other value maps to 3. The WHERE clause is always opened here so
            // that ConditionalMatching can add its filters with a leading AND.
            if (type == 1)
            {
                if (devicesSysType == 2)
                {
                    sb.Append(" FROM UserReportDataInfo WHERE 1=1 and userType=1 and devicesSysType=2");
                }
                else
                {
                    sb.Append(" FROM UserReportDataInfo WHERE 1=1 and userType=1 and devicesSysType=3 ");

                }
            }
            else
            {
                if (devicesSysType == 2)
                {
                    sb.Append(" FROM UserReportDataInfo WHERE 1=1 and userType=2 and devicesSysType=2");
                }
                else
                {
                    sb.Append(" FROM UserReportDataInfo WHERE 1=1 and userType=2 and devicesSysType=3 ");
                }
            }
            // parms must start empty because ConditionalMatching numbers placeholders from @0 and
            // relies on list position matching that number.
            List<object> parms = new List<object>();
            string sql = ConditionalMatching(parms, conditions, sb);
            return Query<DifferentTimePeriods>(sql, parms.ToArray()).ToList();
        }
        /// <summary>
        /// 拼接查询条件
        /// </summary>
        /// <param name="parms"></param>
        /// <param name="conditions"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        private static string ConditionalMatching(List<object> parms, Dictionary<string, string> conditions, StringBuilder sb)
        {
            //条件内容处理
            if (conditions.Count > 0)
            {
                // i counts only appended clauses, so a skipped empty condition leaves no gap
                // between placeholder numbers and parameter positions.
                int i = 0;
                foreach (KeyValuePair<string, string> keywordPair in conditions)
                {
                    // Keys are matched case-insensitively. Clauses are appended in the
                    // dictionary's enumeration order, which does no harm because each clause
                    // carries its own placeholder number.
                    switch (keywordPair.Key.ToLower())
                    {
                        case "yeardatestar":
                            if (!string.IsNullOrEmpty(keywordPair.Value))
                            {
                                // Comparing year*10000+month*100+day with one number lets a start
                                // bound cross month and year boundaries, which separate column
                                // comparisons could not do.
                                sb.Append(" AND (yearDate*10000+monthDate*100+dayDate)>=@" + i);
                                i++;
                                // A missing start month or day defaults to 1, so a start of year Y
                                // alone becomes Y*10000+101, the first day of that year.
                                parms.Add(DateKey(conditions, "yeardatestar", "monthdatestar", "daydatestar", 1, 1));
                            }
                            break;
                        case "monthdatestar":
                            // A separate month filter is used only when no start year is given;
                            // otherwise DateKey has already folded the month into the combined
                            // key.
                            if (!string.IsNullOrEmpty(keywordPair.Value) && string.IsNullOrEmpty(GetConditionValue(conditions, "yeardatestar")))
                            {
                                sb.Append(" AND monthDate>=@" + i);
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                        case "daydatestar":
                            if (!string.IsNullOrEmpty(keywordPair.Value) && string.IsNullOrEmpty(GetConditionValue(conditions, "yeardatestar")))
                            {
                                sb.Append(" AND dayDate>=@" + i);
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                        case "yeardateend":
                            if (!string.IsNullOrEmpty(keywordPair.Value))
                            {
                                // Uses the same combined key as the start bound, compared with <=
                                // so that the end is inclusive.
                                sb.Append(" AND (yearDate*10000+monthDate*100+dayDate)<=@" + i);
                                i++;
                                // A missing end month or day defaults to 12 and 31, so year Y with
                                // month 5 gives Y*10000+531. Day 31 is used even for shorter
                                // months, which still covers every real day of that month.
                                parms.Add(DateKey(conditions, "yeardateend", "monthdateend", "daydateend", 12, 31));
                            }
                            break;
                        case "monthdateend":
                            if (!string.IsNullOrEmpty(keywordPair.Value) && string.IsNullOrEmpty(GetConditionValue(conditions, "yeardateend")))
                            {
                                sb.Append(" AND monthDate<=@" + i);
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                        case "daydateend":
                            if (!string.IsNullOrEmpty(keywordPair.Value) && string.IsNullOrEmpty(GetConditionValue(conditions, "yeardateend")))
                            {
                                sb.Append(" AND dayDate<=@" + i);
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(keywordPair.Value))
                            {
                                // Any other key becomes a substring match on the column of that
                                // name; the value is passed as a parameter and wrapped in %
                                // wildcards in SQL.
                                sb.Append(" AND " + keywordPair.Key + " like '%'+@" + i + "+'%' ");
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                    }
                }
            }
            return sb.ToString();
        }
        private static string GetConditionValue(Dictionary<string, string> conditions, string key)
        {
            // Compares each stored key in lowercase with the lowercase key passed in. When the key
            // is absent, the default pair's Value is null, so the method returns null.
            return conditions.FirstOrDefault(p => p.Key.ToLower() == key).Value;
        }
        private static int DateKey(Dictionary<string, string> conditions, string year, string month, string day, int defaultMonth, int defaultDay)
        {
            string m = GetConditionValue(conditions, month), d = GetConditionValue(conditions, day);
            // int.Parse throws when the year, or a non-empty month or day, is not a number. The
            // caller invokes this only after checking that the year value is non-empty.
            return int.Parse(GetConditionValue(conditions, year)) * 10000 + (string.IsNullOrEmpty(m) ? defaultMonth : int.Parse(m)) * 100 + (string.IsNullOrEmpty(d) ? defaultDay : int.Parse(d));
        }
        /// <summary>
        /// 查询排名前5的地区
        /// </summary>
        /// <returns></returns>
        public List<DistributionDriverRanking> GetTopAreaRegionalInfo()
        {
            // Counts only userType 2 rows per city and keeps the five cities with the largest
            // counts.
            var sql = @" SELECT TOP 5 city,COUNT(1) value FROM UserReportDataInfo WHERE userType=2 ";
            List<object> parms = new List<object>();
            sql += "GROUP BY city ORDER BY value DESC";
            return Query<DistributionDriverRanking>(sql, parms.ToArray()).ToList();
        }
        /// <summary>
        /// 查询地区下对应的各个车型
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<DistributionCarCount> GetTopAreaValueInfo(string city)
        {
            // Counts userType 2 rows in the given city per carType, in ascending carType order;
            // car types with no rows in that city do not appear.
            var sql = @" SELECT COUNT(1) numberOfCarTypeCount,carType FROM UserReportDataInfo WHERE userType = 2 AND City = @0 GROUP BY carType ORDER BY carType ASC ";

            return Query<DistributionCarCount>(sql, city).ToList(); ;
        }

        /// <summary>
        /// 查询用户类型当天的
        /// </summary>
        /// <param name="userType"></param>
        /// <param name="dayDate"></param>
        /// <param name="monthDate"></param>
        /// <param name="yearDate"></param>
        /// <returns></returns>
        public int GetDayRegisterTotalCountByUserType(int userType,int dayDate,int monthDate,int yearDate)
        {
            // The alias has no effect on the scalar result, which is the number of rows for the
            // user type on the exact day given by the three separate columns.
            string sql = @"SELECT COUNT(1) numberOfCarTypeCount FROM UserReportDataInfo WHERE userType=@0 and dayDate=@1 and monthDate=@2 and yearDate=@3 ";
            return ExecuteScalar<int>(sql, userType,dayDate,monthDate,yearDate);
        }
        /// <summary>
        /// 查询当年注册用户每个月的用户量
        /// </summary>
        /// <returns></returns>
        public List<EveryMonthRegister> GetEveryMonthRegisterUserCountList(int type)
        {
            string sql = "";
            // type 2 reads devicesSysType 2, and any other value reads devicesSysType 3.
            if(type==2){
              // The VALUES list supplies months 1 to 12, and the LEFT JOIN keeps months with no
              // rows, whose COUNT of the nullable u.monthDate is 0. The year and device filters
              // sit in ON rather than WHERE so that empty months survive. Only months up to the
              // database server's current month are returned, one row each in month order, so the
              // list length equals the current month number.
              sql= " SELECT COUNT(u.monthDate) everyMonthRegisterCount FROM (VALUES(1),(2),(3),(4),(5),(6),(7),(8),(9),(10),(11),(12)) m(monthNo) LEFT JOIN UserReportDataInfo u ON u.monthDate=m.monthNo AND u.devicesSysType=2 AND u.yearDate=YEAR(GETDATE()) WHERE m.monthNo<=MONTH(GETDATE()) GROUP BY m.monthNo ORDER BY m.monthNo ASC ";
            
            }
            else{
              sql= " SELECT COUNT(u.monthDate) everyMonthRegisterCount FROM (VALUES(1),(2),(3),(4),(5),(6),(7),(8),(9),(10),(11),(12)) m(monthNo) LEFT JOIN UserReportDataInfo u ON u.monthDate=m.monthNo AND u.devicesSysType=3 AND u.yearDate=YEAR(GETDATE()) WHERE m.monthNo<=MONTH(GETDATE()) GROUP BY m.monthNo ORDER BY m.monthNo ASC ";

            }
            return Query<EveryMonthRegister>(sql).ToList();
        }
        /// <summary>
        /// 查询总注册用户
        /// </summary>
        /// <returns></returns>
        public int GetSumRegisterUserCount(int type)
        {
            string sql = "";
            if (type == 2)
            {
               // Counts all rows of the chosen device system type across every year and user type.
               sql = " SELECT COUNT(1)  FROM UserReportDataInfo WHERE devicesSysType=2  ";
            }
            else
            {
                sql = " SELECT COUNT(1)  FROM UserReportDataInfo WHERE devicesSysType=3 ";
            }
            return ExecuteScalar<int>(sql);
        }


    }
}

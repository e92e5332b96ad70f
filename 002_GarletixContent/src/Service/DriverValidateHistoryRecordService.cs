/*
 * Reads and updates a driver's upload-history records in DriverValidateHistoryRecord. Fixed
 * queries bind the driver id as @0. The admin list builds a WHERE fragment from a condition
 * dictionary, adding each value to a parameter list in step with its @n index. Free-form column
 * names and ORDER BY text pass CheckColumn and CheckOrderBy first, which throw ArgumentException
 * on anything beyond identifiers.
 */
using Garletix.Common;
using static Garletix.Common.DTEnums;
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    public class DriverValidateHistoryRecordService : ServiceBase<DriverValidateHistoryRecord>
    {
        /// <summary>
        /// 司机上传资料记录查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Page<DriverValidateHistoryRecord> getDriverValidateHistoryList(int page, int pagesize, string id)
        {
            // Only records with status 2 are listed, newest insertTime first.
            string sql = @"SELECT * FROM DriverValidateHistoryRecord WHERE status=2 AND driverId=@0 ORDER BY insertTime DESC ";
            return DbHelper.CurrentDb.Page<DriverValidateHistoryRecord>(page, pagesize, sql, id);
        }


        /// <summary>
        /// 司机上传资料记录查询
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        public Page<DriverValidateHistoryRecord> GetAllDriverValidateHistoryList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            // Keys match case-insensitively, and i and parms advance together so the n-th added
            // value binds to @n; e.g. {star: s, driverId: d} yields " AND insertTime>=@0 AND
            // driverId=@1" with parms [s, d].
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, string> keyValuePair in conditions)
                {
                    switch (keyValuePair.Key.ToLower())
                    {                   
                        // star, status and end add their clause even for an empty value; only the
                        // default branch skips empty values.
                        case "star":
                            var star = keyValuePair.Value;
                            sql += string.Format(" AND insertTime>=@{0}", i);
                            i++;
                            parms.Add(star);
                            break;

                        case "status":
                            var status = keyValuePair.Value;
                            sql += string.Format(" AND status=@{0}", i);
                            i++;
                            parms.Add(status);
                            break;

                        case "end":
                            var end = keyValuePair.Value;
                            sql += string.Format(" AND insertTime<=@{0}", i);
                            i++;
                            parms.Add(end);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                // Any other key becomes an equality test on that column, after
                                // CheckColumn allows only word characters, dots and brackets.
                                sql += string.Format(" AND {0}=@{1}", CheckColumn(keyValuePair.Key), i);
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                    }
                }
            }
            // A null or blank orderby comes back unchanged, and concatenating null adds nothing,
            // so no ordering text is appended.
            sql = sql + CheckOrderBy(orderby);
            return DbHelper.CurrentDb.Page<DriverValidateHistoryRecord>(pageIndex, pageSize, sql, parms.ToArray());
        }

        private static string CheckColumn(string name)
        {
            if (!Regex.IsMatch(name, @"^[\w\.\[\]]+$"))
                throw new ArgumentException("Invalid column name: " + name);
            return name;
        }

        private static string CheckOrderBy(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby)) return orderby;
            // Accepts, case-insensitively, an optional ORDER BY prefix and comma-separated column
            // names, each with optional ASC or DESC; "ORDER BY insertTime DESC, id" passes, while
            // a semicolon or parenthesis throws.
            if (!Regex.IsMatch(orderby, @"^\s*(ORDER\s+BY\s+)?[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
                throw new ArgumentException("Invalid order by clause: " + orderby);
            return orderby;
        }

        /// <summary>
        /// 查询数据库
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int SearchCountfromTable(string id)
        {
            // Counts every record for the driver, whatever its status.
            string sql = @"SELECT COUNT(*) FROM DriverValidateHistoryRecord WHERE driverId=@0";
            return ExecuteScalar<int>(sql, id);
        }

        /// <summary>
        /// 获取本月最新记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DriverValidateHistoryRecord GetDriverValidateNewRecordById(string id)
        {
            // datediff(month, ...)=0 keeps only the current calendar month, so a record from the
            // last minute of the previous month gives 1 and is excluded; with no record this month
            // the subquery is NULL and nothing is returned.
            string sql = @"SELECT TOP(1)* FROM DriverValidateHistoryRecord WHERE driverId=@0 AND insertTime=(SELECT MAX(insertTime) FROM DriverValidateHistoryRecord WHERE driverId=@0 AND datediff(month,insertTime,getdate())=0)";
            return FirstOrDefault(sql,id);
        }

        /// <summary>
        /// 更新本月最新记录的备注
        /// </summary>
        /// <param name="remorks"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpdateRemorksById(string remorks,string id)
        {
            // Same newest-this-month subquery, but remorks is set on every row of the driver
            // sharing that insertTime; with no record this month no row matches.
            string sql = @"UPDATE DriverValidateHistoryRecord SET remorks=@0 WHERE driverId=@1 AND insertTime=(SELECT MAX(insertTime) FROM DriverValidateHistoryRecord WHERE driverId=@1 AND datediff(month,insertTime,getdate())=0)";
            return Execute(sql, remorks, id);
        }
    }
}

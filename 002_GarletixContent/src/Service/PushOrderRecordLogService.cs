/*
 * Records and queries order push logs in PushOrderRecordLog. Add numbers each push for an order by
 * reading the current highest totalrange through GetByOrderNo before inserting. Other methods look
 * logs up by order number, id or user. Page builds a filtered, paged list whose column names and
 * ORDER BY text are checked before they enter the SQL.
 */
using System;
using Garletix.Content.Model;
using Garletix.Repository;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    public class PushOrderRecordLogService : ServiceBase<PushOrderRecordLog>
    {
        public void Add(PushOrderRecordLog model)
        {
            
            // totalrange is one more than the highest stored for the order; e.g. existing values
            // 1, 2 and 3 give 4.
            model.totalrange = GetByOrderNo(model.orderNo) + 1;
            Insert(model);
        }

        /// <summary>
        /// 获取订单推送记录
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public int GetByOrderNo(string orderNo)
        {
            return ExecuteScalar<int>("SELECT MAX(totalrange) FROM [PushOrderRecordLog] WHERE orderNo=@0",orderNo);
        }

        /// <summary>
        /// 获取司机最近推送30天的订单数量
        /// </summary>
        /// <param name="mobileid"></param>
        /// <returns></returns>
        public int GetByMobileId(string mobileid)
        {
            string beginTime, endTime,sql;
            // The window runs from midnight 30 days before today to midnight tomorrow, so today's
            // pushes count; only the mobile id is a parameter, the dates are inlined. userids is
            // matched as a substring, so an id contained in a longer id also counts.
            beginTime = DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd");
            endTime = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            sql = "select count(1) from PushOrderRecordLog where userids like '%'+@0+'%' and createTime >= '"+ beginTime + "' AND createTime <= '"+ endTime+"'";
            return ExecuteScalar<int>(sql, mobileid);
        }

        /// <summary>
        /// 根据orderNo获取推送记录
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public List<PushOrderRecordLog> GetListByOrderNo(string orderNo)
        {
            return Query<PushOrderRecordLog>("SELECT *  FROM [PushOrderRecordLog] WHERE orderNo=@0", orderNo).ToList();
        }

        /// <summary>
        /// 根据orderNo获取推送发布端记录
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public PushOrderRecordLog GetModelByOrderNo(string orderNo)
        {
            // Only logs of the order with remorks2 set are considered, and one of them is
            // returned.
            return FirstOrDefault("SELECT *  FROM [PushOrderRecordLog] WHERE orderNo=@0 and remorks2 is not null", orderNo);
        }

        /// <summary>
        /// 根据编号获取推送记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PushOrderRecordLog GetById(string id)
        {

            return FirstOrDefault("SELECT * FROM [PushOrderRecordLog] WHERE id=@0", id);
        }

        /// <summary>
        /// 推送记录
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<PushOrderRecordLog> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();

            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, string> keyValuePair in conditions)
                {
                    // Keys are case-insensitive. key, range, star and end add their clause even
                    // for an empty value, and key and range values are trimmed; the default branch
                    // skips empty values and checks the key with CheckColumn. E.g. {key: k, star:
                    // s} gives " AND orderNo like '%'+@0+'%' AND createTime>=@1".
                    switch (keyValuePair.Key.ToLower())
                    {
                        case "key":
                            sql += string.Format(" AND orderNo like '%'+@{0}+'%'", i);
                            i++;
                            parms.Add(keyValuePair.Value.Trim());
                            break;
                        case "range":
                            sql += string.Format(" AND range=@{0}", i);
                            i++;
                            parms.Add(keyValuePair.Value.Trim());
                            break;
                        case "star":
                            var star = keyValuePair.Value;
                            sql += string.Format(" AND createTime>=@{0}", i);
                            i++;
                            parms.Add(star);
                            break;
                        case "end":
                            var end = keyValuePair.Value;
                            sql += string.Format(" AND createTime<=@{0}", i);
                            i++;
                            parms.Add(end);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(keyValuePair.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", CheckColumn(keyValuePair.Key), i);
                                i++;
                                parms.Add(keyValuePair.Value);
                            }
                            break;
                    }
                }
            }
            sql = sql + CheckOrderBy(orderby);
            return DbHelper.CurrentDb.Page<PushOrderRecordLog>(pageIndex, pageSize, sql, parms.ToArray());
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
            // Allows an optional ORDER BY prefix and comma-separated columns with optional ASC or
            // DESC; "createTime DESC, id" passes, while a semicolon or parenthesis throws
            // ArgumentException.
            if (!Regex.IsMatch(orderby, @"^\s*(ORDER\s+BY\s+)?[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
                throw new ArgumentException("Invalid order by clause: " + orderby);
            return orderby;
        }
    }
}

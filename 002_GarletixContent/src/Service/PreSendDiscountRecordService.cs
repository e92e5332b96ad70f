/*
 * Stores and reads PreSendDiscountRecord entries: Add inserts one, GetModel loads one by id, and
 * Page lists them with contains filters and an optional ORDER BY checked by CheckOrderBy.
 */
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Linq.Expressions;
using static Garletix.Common.DTEnums;

namespace Garletix.Content.Service
{
    public class PreSendDiscountRecordService : ServiceBase<PreSendDiscountRecord>
    {
        public void Add(PreSendDiscountRecord model)
        {
            Insert(model);
        }

        /// <summary>
        /// 分页查询提前派送折扣费列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<PreSendDiscountRecord> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Only keys shaped like identifiers (a letter or underscore, then letters,
                    // digits, underscores or dots) with a non-empty value become filters; other
                    // keys are skipped silently, not rejected. Each is a contains match, e.g.
                    // {orderNo: x} gives " AND orderNo like '%'+@0+'%' ".
                    if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                    {
                        sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                        index++;
                        parms.Add(item.Value);
                    }
                }
            }

            sql = sql + CheckOrderBy(orderby);
            return DbHelper.CurrentDb.Page<PreSendDiscountRecord>(pageIndex, pageSize, sql, parms.ToArray());
        }

        private static string CheckOrderBy(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby)) return orderby;
            // Null or blank returns as is; otherwise only an optional ORDER BY prefix and
            // comma-separated columns with optional ASC or DESC pass, else ArgumentException.
            if (!Regex.IsMatch(orderby, @"^\s*(ORDER\s+BY\s+)?[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
                throw new ArgumentException("Invalid order by clause: " + orderby);
            return orderby;
        }


        /// <summary>
        /// 获取提前派送折扣费模型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public PreSendDiscountRecord GetModel(string id)
        {
            return FirstOrDefault(" where id=@0 ", id);
        }
    }
}

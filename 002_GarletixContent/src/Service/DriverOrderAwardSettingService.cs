/*
 * Pages, looks up, duplicate-counts and lists driver order award settings through the base service
 * and the shared database helper. Page turns the conditions dictionary into a WHERE clause with
 * numbered parameters: each key that looks like a column identifier and has a non-empty value adds
 * a contains match. The sort text is then checked by OrderByClause before the paged query runs.
 * GetListByAreaIdAndCarTypeId runs a second query for rows with areaId 1 when the requested area
 * has no enabled rows for the car type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    #region

    /// <summary>
    /// 接单司机奖励配置 封装类。
    /// </summary>
    public class DriverOrderAwardSettingService : ServiceBase<Garletix.Content.Model.DriverOrderAwardSetting>
    {
        /// <summary>
        /// 分页方法。
        /// </summary>
        /// <param name="pageIndex">当前页。</param>
        /// <param name="pageSize">每页条数。</param>
        /// <param name="conditions">查询条件键值集合。</param>
        /// <param name="orderby">排序。</param>
        /// <returns></returns>
        public Page<DriverOrderAwardSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Each condition with a value is matched with like, as a parameter.
            string whereBuilder = string.Format(@" WHERE 1=1 ");
            // Values are added in the same order as the @n placeholders are written, so list
            // position n must hold the value for @n.
            List<object> lstArgs = new List<object>();
            if (conditions.Count > 0)
            {
                // Only conditions that are used advance index, which keeps the placeholders
                // gapless: {a:"", b:"x"} yields " AND b like '%'+@0+'%' " with args ["x"].
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // A key with characters outside letters, digits, underscore and dot (for
                    // example "a b") is dropped silently, as is any key whose value is null or
                    // empty.
                    if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                    {
                        // The key goes into the SQL text as written and the value goes in as a
                        // parameter; concatenating '%' on both sides makes it a contains match.
                        whereBuilder += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                        index++;
                        lstArgs.Add(item.Value);
                    }
                }
            }

            // The sort text comes after the WHERE clause, and an invalid one throws before any
            // query runs; null or blank adds nothing.
            whereBuilder += OrderByClause(orderby);
            Page<DriverOrderAwardSetting> list = DbHelper.CurrentDb.Page<DriverOrderAwardSetting>(pageIndex, pageSize, whereBuilder, lstArgs.ToArray());
            return list;
        }

        /// <summary>
        /// 校验排序子句，只允许列名、ASC/DESC 及逗号。
        /// </summary>
        private static string OrderByClause(string orderby)
        {
            // Null or whitespace passes through unchanged. Text such as "ORDER BY createTime DESC,
            // id" matches, while "ORDER BY len(x)" is rejected because parentheses are outside the
            // allowed name characters.
            if (string.IsNullOrWhiteSpace(orderby) || Regex.IsMatch(orderby, @"^\s*ORDER\s+BY\s+[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
            {
                return orderby;
            }
            throw new ArgumentException("orderby");
        }

        /// <summary>
        /// 根据ID，查询根据ID对象
        /// </summary>
        /// <param name="id">对象ID</param>
        /// <returns>数据实体对象</returns>
        public DriverOrderAwardSetting GetModelById(Guid id)
        {
            string sql = string.Format(@" WHERE id=@0");
            DriverOrderAwardSetting model = this.FirstOrDefault(sql, id);
            return model;
        }

        /// <summary>
        /// 新增时，判断是否地区/车型，是否重复
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="carTypeId"></param>
        /// <returns></returns>
        public int IsRepeat(string areaId, Guid carTypeId, string leavelCode)
        {
            // Counts rows with the same area, car type and level code; the caller decides what a
            // non-zero count means.
            string sqlCount = @"SELECT COUNT(*) FROM  DriverOrderAwardSetting  WHERE areaId=@0 AND carTypeId=@1 AND leavelCode=@2";
            return this.ExecuteScalar<int>(sqlCount, areaId, carTypeId, leavelCode);
        }
        /// <summary>
        /// 根据区域ID及车型获取列表
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="carTypeId"></param>
        /// <returns></returns>
        public List<DriverOrderAwardSetting> GetListByAreaIdAndCarTypeId(string areaId, Guid carTypeId)
        {
            // Only rows with status 1 are returned, ordered by level code so the lowest level
            // comes first.
            string sql = "SELECT * FROM DriverOrderAwardSetting  where  areaId=@0 AND carTypeId=@1 AND status=1 Order By leavelCode ASC ";
            List<DriverOrderAwardSetting> list = this.Query(sql, areaId, carTypeId).ToList();
            if (list == null || list.Count == 0)
            {
                //如果没有，则返回全国列表。按等级排序
                sql = "SELECT * FROM DriverOrderAwardSetting  where  areaId=1 AND carTypeId=@0 AND status=1 Order By leavelCode ASC ";
                // The fallback SQL fixes areaId in the text, so carTypeId becomes @0 here.
                list = this.Query(sql, carTypeId).ToList();
            }
            // Can still be empty when the fallback rows are missing too.
            return list;
        }
    }

    #endregion
}

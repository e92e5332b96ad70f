/*
 * Maintains the pool of numbers for order privacy calls: lookup by id or phone number, delete by
 * id, and a paged search. Page sends every condition with a non-empty value through one path, a
 * contains match on the bracket-quoted key with a numbered parameter. The sort text is checked by
 * OrderByClause before the paged query runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    /// <summary> 
    /// 订单虚拟专属号池配置 封装类。
    /// 手动编写业务逻辑代码。
    /// </summary>
    public class OrderPrivacyPoolSettingService : ServiceBase<OrderPrivacyPoolSetting>
    {
        /// <summary>
        /// 根据主键Id获取记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OrderPrivacyPoolSetting GetModelById(System.Guid id)
        {

            string sql = string.Format(@" WHERE id=@0");
            OrderPrivacyPoolSetting model = this.FirstOrDefault(sql, id);
            return model;
        }

        /// <summary>
        /// 删除订单虚拟专属号中的号池
        /// </summary>
        /// <param name="id"></param>
        public void Delete(string id)
        {
            // The two-argument call resolves to another Delete overload with a WHERE fragment, not
            // back into this one-argument method.
            this.Delete("WHERE id=@0", id);
        }
        /// <summary>
        /// 根据手机号查找记录
        /// </summary>
        /// <param name="telNum"></param>
        /// <returns></returns>
        public OrderPrivacyPoolSetting GetModelListByTelNum(string telNum)
        {
            // Returns only the first row with this exact number, as a single object.
            return this.FirstOrDefault("SELECT * FROM OrderPrivacyPoolSetting WHERE telNum=@0 ",telNum);
        }

        /// <summary>
        /// 分页方法。
        /// </summary>
        /// <param name="pageIndex">当前页。</param>
        /// <param name="pageSize">每页条数。</param>
        /// <param name="conditions">查询条件键值集合。</param>
        /// <param name="orderby">排序。</param>
        /// <returns></returns>
        public Page<OrderPrivacyPoolSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string whereBuilder = string.Format(@" WHERE 1=1 ");
            List<object> lstArgs = new List<object>();

            #region 条件组合
            int i = 0;
            if (conditions.Count > 0)
            {

                foreach (var cond in conditions)
                {
                    // The switch has only a default branch, so every key is handled the same way.
                    switch (cond.Key.ToLower())
                    {
                        default:
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // {"telNum":"135"} yields " AND [telNum] like '%'+@0+'%' " with
                                // "135" as the argument.
                                whereBuilder += string.Format(@" AND {0} like '%'+@{1}+'%' ", QuoteColumn(cond.Key), i);
                                i += 1;
                                lstArgs.Add(cond.Value);
                            }
                            break;
                    }
                }
            }
            #endregion

            whereBuilder += OrderByClause(orderby);
            Page<OrderPrivacyPoolSetting> list = DbHelper.CurrentDb.Page<OrderPrivacyPoolSetting>(pageIndex, pageSize, whereBuilder, lstArgs.ToArray());
            return list;
        }

        /// <summary>
        /// 以方括号引用列名。
        /// </summary>
        private static string QuoteColumn(string name)
        {
            // Trims, doubles any ] and brackets the name: " a]b " becomes "[a]]b]".
            return "[" + name.Trim().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 校验排序子句，只允许列名、ASC/DESC 及逗号。
        /// </summary>
        private static string OrderByClause(string orderby)
        {
            // Null or blank passes unchanged; anything other than "ORDER BY" followed by column
            // names, optional ASC/DESC and commas throws ArgumentException.
            if (string.IsNullOrWhiteSpace(orderby) || Regex.IsMatch(orderby, @"^\s*ORDER\s+BY\s+[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
            {
                return orderby;
            }
            throw new ArgumentException("orderby");
        }
    }
}

/*
 * Pages, loads and deletes ActivityGiftPackageSetting rows. Page turns the conditions dictionary
 * into substring filters with positional parameters, while lookups and deletes match on
 * activityCorrelationSettingId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    public class ActivityGiftPackageSettingService : ServiceBase<ActivityGiftPackageSetting>
    {
        public Page<ActivityGiftPackageSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strwhere = " WHERE 1=1 ";
            var list = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Entries with an empty value, or a key not shaped like a column name
                    // (letters, digits, underscores, dots, no leading digit), are skipped and use
                    // no parameter number.
                    if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                    {
                        // For example, {"name":"gift","code":""} yields " AND name like '%'+@0+'%'
                        // " with arguments ["gift"].
                        strwhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                        index++;
                        list.Add(item.Value);
                    }
                }
            }
            // orderby is appended after the filters as given, so it must supply its own ORDER BY
            // keyword.
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivityGiftPackageSetting>(pageIndex, pageSize, strwhere, list.ToArray());
        }

        public  ActivityGiftPackageSetting GetModelById(Guid id)
        {
            var sql = "SELECT * FROM ActivityGiftPackageSetting WHERE activityCorrelationSettingId=@0";
            return base.FirstOrDefault(sql, id);
        }

        /// <summary>
        /// Hides the base DeleteById so that the delete matches activityCorrelationSettingId. It
        /// returns the number of affected rows.
        /// </summary>
        public new int DeleteById(Guid id)
        {
            var sql = "DELETE ActivityGiftPackageSetting WHERE activityCorrelationSettingId=@0";

            return base.Execute(sql, id);

        }
    }
}

/*
 * Inserts, looks up, pages and deletes ActivityExchangeSetting rows through the ServiceBase
 * helpers and DbHelper.CurrentDb, passing values as positional @n parameters. Page builds a LIKE
 * filter from column/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Content.Model.Ext;
using Garletix.Repository;
using System.Text.RegularExpressions;

namespace Garletix.Content.Service
{
    public class ActivityExchangeSettingService : ServiceBase<Model.ActivityExchangeSetting>
    {
        public void Add(Model.ActivityExchangeSetting model)
        {
            base.Insert(model);
        }

        public ActivityExchangeSetting GetModelById(Guid id)
        {
            string strWhere = "SELECT * FROM ActivityExchangeSetting WHERE id=@0";

            return base.FirstOrDefault(strWhere,id);
        }

        public Page<Model.ActivityExchangeSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The 1=1 base lets every filter be appended uniformly as an AND clause.
            string strWhere = " WHERE 1=1 ";

            var args = new List<object>();

            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Pairs with an empty value are skipped, and keys must look like column names
                    // (letters, digits, underscores, dots).
                    if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                    {
                        strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                        // The index advances only for added filters, so each @n stays aligned with
                        // args; {Name:"abc", Code:""} yields Name like '%'+@0+'%' with args
                        // ["abc"].
                        index++;
                        args.Add(item.Value);
                    }
                }
            }

            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.ActivityExchangeSetting>(pageIndex, pageSize, strWhere, args.ToArray());
        }

        public int DeleteById(Guid id)
        {
            string strWhere = "DELETE ActivityExchangeSetting WHERE id=@0";

            return base.Execute(strWhere,id);
        }
    }
}

/*
 * Fetches ActivityShare rows by id or by userId. It also builds a filtered, paged listing from a
 * dictionary of conditions, turning each non-empty value into an AND clause with its own numbered
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ActivityShareService : ServiceBase<ActivityShare>
    {
        public ActivityShare GetModel(Guid id)
        {
            var model = base.FirstOrDefault("where id=@0", id);
            return model;
        }

        public ActivityShare GetModelByUserId(string userid)
        {
            var model = base.FirstOrDefault("where userId=@0", userid);
            return model;
        }


        public Page<ActivityShare> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strwhere = " WHERE 1=1 ";
            var list = new List<object>();

            if (conditions.Count > 0)
            {
                // j numbers the placeholders and grows only when a value is added to list, so each
                // placeholder index matches its value's position. For example, keywords then end
                // give @0 and @1.
                int j = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "keywords":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Both name and tel share one placeholder, so a single value is
                                // tested against either column. The value is used as given, with
                                // no wildcards added here.
                                strwhere += string.Format(" AND (name like @{0} or tel like @{0})", j);
                                j++;
                                list.Add(item.Value);
                            }
                            break;
                        case "star":
                            var star = item.Value;
                            if (!string.IsNullOrEmpty(star))
                            {
                                // star and end bound createTime inclusively. Their text is passed
                                // through as the parameter value for the database to compare.
                                strwhere += string.Format(" AND createTime>=@{0}", j);
                                j++;
                                list.Add(star);
                            }
                            break;
                        case "end":
                            var end = item.Value;
                            if (!string.IsNullOrEmpty(end))
                            {
                                strwhere += string.Format(" AND createTime<=@{0}", j);
                                j++;
                                list.Add(end);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Any other key becomes a bracketed column name, with ] doubled so
                                // the key stays one identifier, and is matched as a substring. For
                                // example, {"title","ab"} at j=0 yields AND [title] like
                                // '%'+@0+'%' and adds ab to list.
                                strwhere += string.Format(" AND [{0}] like '%'+@{1}+'%' ", item.Key.Replace("]", "]]"), j);
                                j++;
                                list.Add(item.Value);
                            }
                            break;
                    }

                }
            }


            strwhere += orderby;

            return DbHelper.CurrentDb.Page<ActivityShare>(pageIndex, pageSize, strwhere, list.ToArray());
        }
    }
}

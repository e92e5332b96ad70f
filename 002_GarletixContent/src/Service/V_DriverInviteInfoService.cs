/*
 * Pages and filters the V_DriverInviteInfo view, and reads one user's row and summed amount by
 * dbo_User_id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class V_DriverInviteInfoService : ServiceBase<V_DriverInviteInfo>
    {
        public Page<V_DriverInviteInfo> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // This builder carries the full SELECT; filters are appended after WHERE 1=1, and
            // index numbers their placeholders in step with list.
            var sql = $@"  SELECT * FROM V_DriverInviteInfo WHERE 1=1 ";
            var list = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "keywords":
                            if(!string.IsNullOrEmpty(item.Value))
                            {
                                // One placeholder is reused three times, so a single argument
                                // serves name, tel and uniqCode. No wildcards are added, so the
                                // value is matched exactly as LIKE sees it: abc alone matches only
                                // abc.
                                sql += $@" AND (name like @{index} or tel like @{index} or uniqCode like @{index})";
                                index++;
                                list.Add(item.Value);
                            }
                            break;
                        case "star":
                            var star = item.Value;
                            if (!string.IsNullOrEmpty(star))
                            {
                                // star and end bound updateTime; empty values add nothing.
                                sql += $@" AND updateTime>=@{index}";
                                index++;
                                list.Add(star);
                            }
                            break;
                        case "end":
                            var end = item.Value;
                            if (!string.IsNullOrEmpty(end))
                            {
                                sql += $@" AND updateTime<=@{index}";
                                index++;
                                list.Add(end);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Other keys name a column that must contain the value.
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                list.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended as-is after the last filter.
            sql += orderby;
            return DbHelper.CurrentDb.Page<V_DriverInviteInfo>(pageIndex, pageSize, sql, list.ToArray());
        }

        public V_DriverInviteInfo GetModelById(string id)
        {
            // TOP 1 without ORDER BY returns an arbitrary row if the user has several.
            string sql = "SELECT TOP 1 * FROM V_DriverInviteInfo WHERE dbo_User_id=@0";
            return FirstOrDefault(sql, id);
        }

        public Decimal GetSumAmountById(Guid id)
        {
            // Totals amount over every view row for the user.
            string sql = "SELECT SUM(amount) FROM V_DriverInviteInfo WHERE dbo_User_id=@0";
            return ExecuteScalar<Decimal>(sql, id);
        }
    }
}

/*
 * Lists subject questions from the V_SubjectInfo view, one row per SubjectQuestion_id, with manual
 * paging and a matching count, and reads rows by question id or subject id. PageList and PageCount
 * apply the same filter keys to the same deduplicated query, and PageList then wraps the result in
 * a numbered page.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class V_SubjectInfoService : ServiceBase<V_SubjectInfo>
    {
        public List<V_SubjectInfo> PageList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // ROW_NUMBER partitioned by SubjectQuestion_id keeps each question's earliest-created
            // row, so a question appears once.
            string sql = "SELECT * FROM (SELECT *,ROW_NUMBER() OVER(partition by SubjectQuestion_id order by SubjectQuestion_createTime)as new_index FROM V_SubjectInfo) A WHERE A.new_index=1";
            // pageIndex and pageSize occupy @0 and @1 before any filter, which is why p starts at
            // 2.
            var list = new List<object> { pageIndex, pageSize };
            if (conditions.Count > 0)
            {
                int p = 2;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // The named keys add their equality even for an empty value; any other key
                        // becomes an equality on the column of that name only when its value is
                        // non-empty.
                        case "typeid":
                            sql += string.Format(" AND typeId=@{0}", p);
                            p++;
                            list.Add(item.Value);
                            break;
                        case "leavelid":
                            string leavelId = item.Value;
                            sql += string.Format(" AND leavelId=@{0}", p);
                            p++;
                            list.Add(leavelId);
                            break;
                        case "categoryid":
                            string categoryId = item.Value;
                            sql += string.Format(" AND categoryId=@{0}", p);
                            p++;
                            list.Add(categoryId);
                            break;
                        case "subjectquestion_remorks2":
                            string remark2 = item.Value;
                            sql += string.Format(" AND SubjectQuestion_remorks2=@{0}", p);
                            p++;
                            list.Add(remark2);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", item.Key, p);
                                p++;
                                list.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            // The wrapping happens after the filters so their placeholders stay valid. Rows are
            // numbered by SubjectQuestion_createTime and the first (@0-1)*@1 are skipped. Example:
            // pageIndex 2 and pageSize 15 return up to 15 rows from number 16 on.
            sql = "SELECT top (@1) * FROM (SELECT *,ROW_NUMBER() OVER(ORDER BY SubjectQuestion_createTime) AS numberIndex FROM (" + sql + ") C) B WHERE numberIndex>((@0-1)*@1) ";
            // orderby attaches to the outer SELECT TOP, so it also picks which rows past the
            // offset are returned.
            sql += orderby;
            return Query<V_SubjectInfo>(sql, list.ToArray()).ToList();
        }

        public int PageCount(Dictionary<string, string> conditions)
        {
            string sql = @"select  count(1) from  (select *,ROW_NUMBER() over(partition by SubjectQuestion_id order by SubjectQuestion_createTime) as new_index  from V_SubjectInfo) a where a.new_index=1";
            var list = new List<object>();
            if (conditions.Count > 0)
            {
                // No paging arguments precede the filters here, so numbering starts at 0.
                int p = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "typeid":
                            sql += string.Format(" AND typeId=@{0}", p);
                            p++;
                            list.Add(item.Value);
                            break;
                        case "leavelid":
                            string leavelId = item.Value;
                            sql += string.Format(" AND leavelId=@{0}", p);
                            p++;
                            list.Add(leavelId);
                            break;
                        case "categoryid":
                            string categoryId = item.Value;
                            sql += string.Format(" AND categoryId=@{0}", p);
                            p++;
                            list.Add(categoryId);
                            break;
                        // subjectquestion_remorks2 has no case here and falls to this branch, so
                        // with an empty value PageCount drops the filter that PageList still
                        // applies.
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", item.Key, p);
                                p++;
                                list.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            return ExecuteScalar<int>(sql, list.ToArray());
        }

        public List<V_SubjectInfo> GetListById(Guid id)
        {
            // Returns every view row of the question, not the single row that PageList keeps.
            string sql = @" WHERE SubjectQuestion_id=@0";
            return Query<V_SubjectInfo>(sql, id).ToList();
        }

        public V_SubjectInfo GetModelById(Guid id)
        {
            string sql = @" WHERE Subject_id=@0";
            return FirstOrDefault(sql, id);
        }
    }
}

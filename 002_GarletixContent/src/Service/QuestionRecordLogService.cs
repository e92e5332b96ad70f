/*
 * Pages question record logs by filters given as key/value pairs. It also fetches a single log by
 * order number or by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 招聘题目表服务
    /// </summary>
    public class QuestionRecordLogService : ServiceBase<Model.QuestionRecordLog>
    {
        /// <summary>
        /// 查找列表(Page)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<Model.QuestionRecordLog> GetQuestionRecordLogList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var queryStr = " WHERE 1=1 ";
            List<object> args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var where in conditions)
                {
                    // Keys are compared case-insensitively. Each accepted condition adds one
                    // numbered parameter, and i tracks its index.
                    switch (where.Key.ToLower())
                    {
                        case "key":
                            // "key" is a substring search on orderNo. Unlike the default case, an
                            // empty value is still added here and matches every orderNo.
                            queryStr += $" AND orderNo like '%'+@{i}+'%'";
                            i++;
                            args.Add(where.Value.Trim());
                            break;
                        case "category":
                            queryStr += $" AND category=@{i}";
                            i++;
                            args.Add(where.Value.Trim());
                            break;
                        case "star":
                            var star = where.Value;
                            // "star" and "end" bound insertTime inclusively, for example star
                            // "2020-01-01" gives insertTime >= that value. The strings are passed
                            // untrimmed and left for the database to convert.
                            queryStr += $" AND insertTime>=@{i}";
                            i++;
                            args.Add(star);
                            break;
                        case "status":
                            var status = where.Value;
                            queryStr += $" AND status=@{i}";
                            i++;
                            args.Add(status);
                            break;
                        case "end":
                            var end = where.Value;
                            queryStr += $" AND insertTime<=@{i}";
                            i++;
                            args.Add(end);
                            break;
                        default:
                            // Any other key becomes an exact-match column filter, but only when
                            // its value is non-empty and the key is a plain identifier.
                            if (!string.IsNullOrEmpty(where.Value) && Regex.IsMatch(where.Key, "^[A-Za-z_][A-Za-z0-9_.]*$"))
                            {
                                queryStr += $" AND {where.Key}=@{i} ";
                                i++;
                                args.Add(where.Value);
                            }
                            break;
                    }
                }
            }

            // orderby is added directly after the filters, and a null value adds nothing.
            queryStr += orderby;
            return DbHelper.CurrentDb.Page<Model.QuestionRecordLog>(pageIndex, pageSize, queryStr
                , args.ToArray());
        }

        /// <summary>
        ///  按条件查找一条数据
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public Model.QuestionRecordLog GetModelByNumber(string orderNo)
        {
            string sql = "SELECT * FROM QuestionRecordLog WHERE orderNo=@0";
            // Returns the first row with that order number, or null.
            return FirstOrDefault(sql, orderNo);
        }

        /// <summary>
        /// 按ID查找
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Model.QuestionRecordLog GetModelByNo(Guid id)
        {
            string sql = "SELECT * FROM QuestionRecordLog WHERE id=@0";
            return FirstOrDefault(sql, id);
        }
    }
}

/*
 * Reads AdSettings rows through the inherited ServiceBase helpers and the shared
 * DbHelper.CurrentDb connection. Page builds a WHERE clause from a dictionary of column filters,
 * with numbered placeholders whose values are collected in the same order. GetModel and
 * IsRepeatTitle look up by id or exact title. The three list methods return rows with status 2 for
 * a requested location, and also include rows whose location is 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 广告位设置
    /// </summary>
    public class AdSettingsService : ServiceBase<AdSettings>
    {
        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<AdSettings> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The always-true predicate lets every added filter start with AND, and an empty
            // dictionary still leaves a valid clause.
            var sql = " WHERE 1=1 ";
            List<object> parms = new List<object> { };
            if (conditions.Count > 0)
            {
                // The index counts only filters actually added, so a skipped empty value uses no
                // placeholder; {location:"1", title:""} yields " AND location in(3,@0)" with parms
                // ["1"].
                var index = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        // The key is matched case-insensitively, but the column name written into
                        // the SQL is item.Key exactly as passed.
                        case "location":
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} in(3,@{1})", item.Key, index);
                                index++;
                                parms.Add(item.Value);

                            }

                            break;
                        default:

                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                // Every other key is used as a column name for a contains match:
                                // {title:"spring"} adds " AND title like '%'+@0+'%' " with @0 =
                                // "spring".
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;

                                parms.Add(item.Value);
                            }

                            break;
                    }

                }

            }

            // orderby is appended verbatim, so it must carry its own leading space and ORDER BY
            // keyword, or be empty.
            sql += orderby;

            var r = DbHelper.CurrentDb.Page<AdSettings>(pageIndex, pageSize, sql, parms.ToArray());

            return r;

        }


        /// <summary>
        /// 获取广告配置信素
        /// </summary>
        /// <returns></returns>
        public AdSettings GetModel(Guid id)
        {

            var model = FirstOrDefault("where id=@0", id);

            return model;

        }

        /// <summary>
        /// 标题是否重复
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {

            // This is an exact-equality count, so a title that differs only in surrounding text is
            // not reported as a repeat.
            var sql = "select count(*) from AdSettings where title=@0";

            var result = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);

            return result > 0;
        }

        /// <summary>
        /// 详见广告位置
        /// </summary>
        /// <param name="location"></param>
        /// <param name="adType"></param>
        /// <returns></returns>
        public List<AdSettings> GetAdSettingListBylocation(int location, int adType) {

            var sql = " where (location=@0 or location=3) and status=2 and adType=@1 ";

            return Query<AdSettings>(sql, location, adType).ToList();

         }

        /// <summary>
        /// 详见广告位置
        /// </summary>
        /// <param name="location"></param>
        /// <param name="adType"></param>
        /// <returns></returns>
        public List<AdSettings> GetAdSettingListBylocationAndBuyType(int location, int adType,int ordertypes, int buytype)
        {

            // This is the same filter as GetAdSettingListBylocation, plus equality on remorks and
            // remorks1, bound positionally to ordertypes as @2 and buytype as @3.
            var sql = " where (location=@0 or location=3) and status=2 and adType=@1 and remorks=@2 and remorks1=@3 ";

            return Query<AdSettings>(sql, location, adType,ordertypes,buytype).ToList();

        }

        /// <summary>
        /// 获取首页底部广告位
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public List<AdSettings> GetIndexBottomAdListBylocation(int location) {

            // No adType argument is taken; every adType of 3 or more is returned.
            var sql = " where (location=@0 or location=3) and status=2 and adType>=3  ";

            return Query<AdSettings>(sql, location).ToList();
        }
    }
}

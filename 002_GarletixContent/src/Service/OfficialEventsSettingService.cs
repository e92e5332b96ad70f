/*
 * Reads, pages, checks and deletes official event settings such as ads, pinned images and
 * activities. Most app queries accept rows whose location equals the requested value or equals 3,
 * keep only status 2, and order by the sorted column; some also accept rows whose areas text
 * contains the area or "全国". Two paged paths take a full SELECT, and the admin Page method builds
 * a parameterised WHERE clause from a dictionary. In that method, column names are bracket-quoted
 * by QuoteColumn and the sort text is checked by OrderByClause.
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
    /// 发布官方活动表 封装类。
    /// 手动编写业务逻辑代码。
    /// </summary>
    public class OfficialEventsSettingService : ServiceBase<OfficialEventsSetting>
    {
        /// <summary>
        /// 获取地区所有app端广告
        /// </summary>
        /// <returns></returns>
        public List<Garletix.Content.Model.OfficialEventsSetting> GetAppAd(string city)
        {
            // The area check is a substring test on the areas text, so a city name also matches
            // any longer area list that contains it.
            string sql = @" where status=2 and areas like '%'+@0+'%' ";
            var result = this.Query(sql, city);
            List<Garletix.Content.Model.OfficialEventsSetting> list = result.ToList();
            return list;
        }

        /// <summary>
        /// app端根据类型获取对应的置顶图片
        /// </summary>
        /// <param name="location"></param>
        /// <param name="type"></param>
        /// <param name="areas"></param>
        /// <returns></returns>
        public List<OfficialEventsSetting> GetListByAreasAndType(int location, int type, string areas)
        {
            // Returns at most three rows, in sorted order. Both location and type accept the value
            // 3 as a match for any request, and there is no status filter here.
            string sql = @"SELECT top 3 * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and (type=@1 or type=3) and (areas like  '%'+@2+'%' or areas like  '%全国%')  order by sorted";
            return this.Query(sql, location, type, areas).ToList<OfficialEventsSetting>();
        }

        /// <summary>
        /// app端根据类型获取对应的置顶图片
        /// </summary>
        /// <param name="location"></param>
        /// <param name="type"></param>
        /// <param name="areas"></param>
        /// <param name="ordertypes"></param>
        /// <returns></returns>
        public List<OfficialEventsSetting> GetListByAreasAndOrderType(int location, int type, string areas, int ordertypes)
        {
            // Arguments bind by position, so location, type and ordertypes become @0, @1 and @2;
            // the SQL has no area condition.
            string sql = @"SELECT  * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and type=@1   and ordertypes=@2 and status=2  order by sorted";
            return this.Query(sql, location, type, ordertypes).ToList<OfficialEventsSetting>();
        }

        /// <summary>
        /// 用于调度系统推送方案
        /// </summary>
        /// <param name="location"></param>
        /// <param name="type"></param>
        /// <param name="areas"></param>
        /// <param name="ordertypes"></param>
        /// <returns></returns>
        public List<OfficialEventsSetting> GetListByAreasAndOrderTypeFrom(int location, int type, string areas, int ordertypes)
        {
            // This runs the same SQL and arguments as GetListByAreasAndOrderType.
            string sql = @"SELECT  * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and type=@1   and ordertypes=@2 and status=2  order by sorted";
            return this.Query(sql, location, type, ordertypes).ToList<OfficialEventsSetting>();
        }


        /// <summary>
        /// app端根据类型获取对应的置顶图片
        /// </summary>
        /// <param name="location"></param>
        /// <param name="type"></param>
        /// <param name="areas"></param>
        /// <param name="ordertypes"></param>
        /// <returns></returns>
        public List<OfficialEventsSetting> GetListByAreas(int location, int type, string areas, int ordertypes)
        {
            // The SQL only filters by location (or 3) and type, so rows of any status and any area
            // are returned.
            string sql = @"SELECT  * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and type=@1    order by sorted";
            return this.Query(sql, location, type, ordertypes).ToList<OfficialEventsSetting>();
        }

        /// <summary>
        /// app端根据类型获取对应的置顶图片
        /// </summary>
        /// <param name="location"></param>
        /// <param name="type"></param>
        /// <param name="areas"></param>
        /// <param name="ordertypes"></param>
        /// <returns></returns>
        public List<OfficialEventsSetting> GetListByType(int location, int type, string areas, int ordertypes)
        {
            // Argument order is location, areas, type, which binds @0, @1 and @2 in that order and
            // differs from the method's parameter order.
            string sql = @"SELECT  * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and status=2 and areas like '%'+@1+'%' and type=@2   order by sorted";
            // A type of 0 means all types: the alternate SQL leaves out @2 and filters only by
            // location, status and area.
            if (type==0)
            {
                sql = @"SELECT  * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and status=2 and areas like '%'+@1+'%'  order by sorted";
            }
            return this.Query(sql, location, areas, type, ordertypes).ToList<OfficialEventsSetting>();
        }

        /// <summary>
        /// 15.3.app端根据类型获取对应的活动Page
        /// </summary>
        /// <param name="location"></param>
        /// <param name="type"></param>
        /// <param name="areas"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<OfficialEventsSetting> GetListByTypePage(int location, int type, string areas, int pageIndex, int pageSize)
        {
            // Unlike GetListByType, this also includes rows whose areas text contains "全国".
            string sql = @"SELECT * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and status=2 and (  areas like '%全国%' or areas like '%'+@1+'%') and type=@2   order by sorted";
            if (type == 0)
            {
                sql = @"SELECT * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and status=2  and (  areas like '%全国%' or areas like '%'+@1+'%')  order by sorted";
            }
            // The full SELECT is passed to the paging call with location, areas and type as @0 to
            // @2.
            return DbHelper.CurrentDb.Page<OfficialEventsSetting>(pageIndex, pageSize, sql, location, areas, type);
        }
        /// <summary>
        /// 根据地区分页获取类型为12的活动。
        /// </summary>
        /// <param name="location"></param>
        /// <param name="type"></param>
        /// <param name="areas"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<OfficialEventsSetting> GetListByDyTypePage(int location, int type, string areas, int pageIndex, int pageSize)
        {
            string sql = @"SELECT * FROM OfficialEventsSetting WHERE (location=@0 or location=3) and status=2 and areas like '%'+@1+'%' and type=@2   order by sorted";
            // @2 is always bound to 12, whatever type is passed.
            return DbHelper.CurrentDb.Page<OfficialEventsSetting>(pageIndex, pageSize, sql, location, areas, 12);
        }

        /// <summary>
        /// 16.发布官方活动-根据Id查询一条记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OfficialEventsSetting GetModel(Guid id)
        {
            OfficialEventsSetting model = this.FirstOrDefault("where id=@0", id);

            return model;
        }

        /// <summary>
        /// 新增时，判断标题是否已存在
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            string sql = "select count(*) from OfficialEventsSetting where title=@0";
            // True when any row has exactly this title. The match is an equality, not a substring
            // test.
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return count > 0 ? true : false;
        }

        /// <summary>
        /// 分页方法、app端广告数据。
        /// </summary>
        /// <param name="pageIndex">当前页。</param>
        /// <param name="pageSize">每页条数。</param>
        /// <param name="conditions">查询条件键值集合。</param>
        /// <param name="orderby">排序。</param>
        /// <returns></returns>
        public Page<OfficialEventsSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby, int type)
        {
            // A type of 1 keeps types 1 and 3, a type of 2 keeps types 2 and 3, and any other
            // value applies no type filter.
            string whereBuilder = string.Format(@" WHERE 1=1");
            //app端点击跳转类型（1app H5链接,2app内部二级页面,3app内部预下单页面,4.现有活动页面）
            if (type == 1)
            {
                whereBuilder = string.Format(@" WHERE (type=1 or type=3)");
            }
            else if (type == 2)
            {
                whereBuilder = string.Format(@" WHERE (type=2 or type=3)");
            }
            List<object> lstArgs = new List<object>();

            #region 条件组合
            // i only advances when a value is appended, so @i always matches its position in
            // lstArgs.
            int i = 0;
            if (conditions.Count > 0)
            {

                foreach (var cond in conditions)
                {
                    switch (cond.Key.ToLower())
                    {
                        case "location":
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // IN(3,@i) always includes location 3 rows alongside the requested
                                // location. The key is written with the caller's spelling.
                                whereBuilder += string.Format(@" AND {0} in(3,@{1})", cond.Key, i);
                                i += 1;
                                lstArgs.Add(cond.Value);
                            }
                            break;
                        case "areas":
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // Format argument {0} is not used in the template; the value binds
                                // to @{1}. Rows with an empty areas text or one containing "全国"
                                // also match.
                                whereBuilder += string.Format(@" AND (areas like '%'+@{1}+'%' or areas='' or areas like '%全国%') ", cond.Key, i);
                                i += 1;
                                lstArgs.Add(cond.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(cond.Value))
                            {
                                // Any other key gives a contains match on the bracket-quoted
                                // column.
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
            Page<OfficialEventsSetting> list = DbHelper.CurrentDb.Page<OfficialEventsSetting>(pageIndex, pageSize, whereBuilder, lstArgs.ToArray());

            return list;
        }

        /// <summary>
        /// 以方括号引用列名。
        /// </summary>
        private static string QuoteColumn(string name)
        {
            // Trims the name, doubles any ] and wraps it in brackets: " a]b " becomes "[a]]b]".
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

        /// <summary>
        /// 根据主键Id删除悬浮窗、置顶图片、开屏图片及活动。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            // Any exception from Delete is swallowed and reported as false. True only means Delete
            // did not throw, even if no row had that id.
            try
            {
                this.Delete("where id=@0", id);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 根据APP使用范围获取列表。
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public List<OfficialEventsSetting> GetListByLocation(int location)
        {
            // Exact location match only, with no location-3 rows, status filter or ordering.
            string sql = @"SELECT * FROM OfficialEventsSetting WHERE location=@0";
            return this.Query(sql, location).ToList<OfficialEventsSetting>();
        }
    }
}

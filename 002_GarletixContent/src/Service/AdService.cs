/*
 * Reads and writes rows of the Ad table through the inherited helpers of ServiceBase<Ad>. On top
 * of those it offers a filtered paged list, top-N lists, an app ad lookup that falls back to
 * nationwide ads, click counting and a title check. Most queries are SQL text built here, with
 * values passed as positional @0, @1 arguments in the order they are added, while Page and
 * UpdateFiled place the caller's raw text directly in the statement.
 */
namespace Garletix.Content.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Garletix.Repository;
    using Garletix.Content.Model;

    /// <summary>
    /// 广告管理
    /// </summary>
    public class AdService : ServiceBase<Ad>
    {
        public void Add(Ad model)
        {
            Insert(model);

        }

        public void Modify(Ad model)
        {

            Update(model);
        }

        /// <summary>
        /// 修改列队
        /// </summary>
        /// <param name="strWhere">where条件-不带where</param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // The text goes straight after SET, so the caller supplies the column assignments and
            // any WHERE clause. The result is true only when at least one row was changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = string.Format("update [Ad] set {0}", strWhere);
            var count = Execute(sql);
            return count > 0;
        }

        public bool Remove(string id)
        {
            // Any exception from Delete is swallowed and reported as false. True only means
            // nothing was thrown, not that a row with this id existed.
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Page<Ad> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Keys are matched in lower case but written into the SQL as given, so they must be
            // column names. Empty values are skipped, and orderby is appended as is, so it must
            // carry its own ORDER BY.
            var where = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                // i counts the values added so far, so each @i placeholder matches the position of
                // its value in args. For example, {location:"1", title:"x"} gives "AND location
                // in(3,@0) AND title like '%'+@1+'%'" with args ["1","x"].
                var i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {

                        case "location":
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0} in(3,@{1})", condition.Key, i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;

                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, i);
                                i += 1;
                                args.Add(condition.Value);
                            }
                            break;
                    }
                }
            }

            where += orderby;
            return DbHelper.CurrentDb.Page<Ad>(pageIndex, pageSize, where, args.ToArray());
        }

        public List<Ad> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;

            var sql = string.Format("select top {0} * from [Ad] where {1} order by {2}", count, where, orderBy);
            return Query<Ad>(sql).ToList();
        }

        public List<Ad> GetAppAd(string city, int location, int ordertypes = 0)
        {
            var where = " where status=2  and areas like '%'+@0+'%' and (location=@1 or location=3)  and (ordertypes=@2 or ordertypes=0) order by sortId asc ";
            IEnumerable<Ad> ads = Query<Ad>(where, city, location, ordertypes);
            // When the city yields no ads, the same query runs again with 全国 as the area, the
            // nationwide value.
            if (ads != null && ads.ToList().Count() <= 0)
            {//如果上面没数据，那么用全国的
                // ReSharper disable once RedundantAssignment
                where = " where status=2  and areas like '%'+@0+'%' and (location=@1 or location=3)  and (ordertypes=@2 or ordertypes=0) order by sortId asc ";
                ads = Query<Ad>(where, "全国", location, ordertypes);
            }
            return ads.ToList();
        }

        public Ad GetModel(Guid id)
        {
            var project = this.FirstOrDefault("where id=@0", id);
            return project;
        }

        /// <summary>
        /// 已点击量
        /// </summary>
        /// <param name="id"></param>
        public void AddClickCount(Guid id)
        {
            // A missing id leaves everything unchanged. Otherwise clickCount is raised by one on
            // the loaded row, and the whole row is written back with Save.
            var model = this.FirstOrDefault("where id=@0", id);
            if (model != null)
            {
                model.clickCount += 1;
                Save(model);
            }

        }

        //查询是否存在重名的
        public bool IsRepeatTitle(string title)
        {
            var sql = "select count(*) from [Ad] where title=@0";
            var items = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return items > 0;
        }
    }
}

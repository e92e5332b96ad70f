/*
 * Looks up and maintains WorkerVipArea rows, each holding a name, an areas text, a status, a
 * location side and order types. GetAppWorkerVipArea is the app-facing query: it matches a city
 * against the areas text and retries with a fixed areas keyword when the city has no rows. The
 * other methods are by-id, by-city-id and by-name lookups, plus raw-SQL paging, updating and top-N
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class WorkerVipAreaService : ServiceBase<WorkerVipArea>
    {

        public void Add(WorkerVipArea model)
        {
            this.Insert(model);
        }

        public void Modify(WorkerVipArea model)
        {
            this.Update(model);
        }

        public WorkerVipArea getModelByCityId(int id)
        {
            return FirstOrDefault("where cityId=@0", id);
        }

        /// <summary>
        /// 更新表中指定字段值
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            // strWhere is inserted after SET verbatim with no WHERE, so the filter must be inside
            // it; true means at least one row changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sqlUpdate = "update [WorkerVipArea] set {0}";
            var result = this.Execute(string.Format(sqlUpdate, strWhere));
            return result > 0;
        }

        public bool Remove(string id)
        {
            try
            {
                // Exceptions from Delete are swallowed and reported as false.
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public WorkerVipArea GetCityIdByName(string name)
        {
            // Returns the whole row for an exact name with status 1, not just an id.
            string sql = "select * from [WorkerVipArea] where name=@0 AND status=1";
            return FirstOrDefault(sql, name);
        }

        public WorkerVipArea GetIdByName(string name)
        {
            // Matches any substring of name and has no status filter; with no ORDER BY, which of
            // several matches comes first is not fixed.
            string sql = "select * from [WorkerVipArea] where name like '%'+@0+'%' ";
            return FirstOrDefault(sql, name);
        }

        /// <summary>
        /// 获取分页数据
        /// </summary>        
        public Page<WorkerVipArea> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var condition = " WHERE 1=1 ";
            var conditionList = new List<object>();

            if (conditions.Count > 0)
            {
                // index grows only for non-empty values, keeping each @n aligned with
                // conditionList; orderby is appended raw after the filters.
                var index = 0;
                foreach (var item in conditions)
                {
                    var key = item.Key.ToLower();
                    switch (key)
                    {
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                condition += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                conditionList.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            condition += orderby;
            return DbHelper.CurrentDb.Page<WorkerVipArea>(pageIndex, pageSize, condition, conditionList.ToArray());
        }


        /// <summary>
        /// 获取前几条数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<WorkerVipArea> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [WorkerVipArea] where {1} order by {2}", count, where, orderBy);
            return Query(sql).ToList();
        }

        /// <summary>
        /// 获取优享师傅地区
        /// </summary>
        /// <param name="city">城市</param>
        /// <param name="location">0为货主端1为师傅端</param>
        /// <returns></returns>
        public List<WorkerVipArea> GetAppWorkerVipArea(string city, int location, int ordertypes = 0)
        {
            // Rows need status 2, an areas text containing the city, location equal to the given
            // side or 3, and ordertypes equal to the given value or 0, so location 3 and
            // ordertypes 0 rows match every request.
            string sql = " where status=2  and areas like '%'+@0+'%' and (location=@1 or location=3)  and (ordertypes=@2 or ordertypes=0) order by sortId asc ";
            var result = Query(sql, city, location, ordertypes);
            // When the city matches nothing, the same query runs again with a fixed areas keyword
            // in place of the city, so a city with no rows of its own gets those rows instead.
            if (result != null && result.ToList().Count <= 0)
            {
                sql = " where status=2  and areas like '%'+@0+'%' and (location=@1 or location=3)  and (ordertypes=@2 or ordertypes=0) order by sortId asc ";
                result = Query(sql, "全国", location, ordertypes);
            }
            return result.ToList();
        }


        /// <summary>
        /// 获取单个实体
        /// </summary>
        /// <param name="id"> </param>
        public WorkerVipArea GetModel(Guid id)
        {

            var model = FirstOrDefault("where id=@0", id);
            return model;
        }


        /// <summary>
        /// 是否标题重复
        /// </summary>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            // Counts exact title matches over every row regardless of status.
            var selectSql = "select count(*) from [WorkerVipArea] where title=@0";
            var count = DbHelper.CurrentDb.ExecuteScalar<int>(selectSql, title);
            return count > 0;
        }
    }
}

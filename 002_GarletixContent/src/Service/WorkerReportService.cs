/*
 * Manages WorkerReport rows, which serve both as user feedback reports and as app setting entries
 * selected by category, location and a city [key]. AddReport checks the content length and inserts
 * feedback with category 1 and status 0. The shipper, driver and worker list methods return
 * setting entries ordered by sortId. GetCityIdByName turns a city name into an id string through
 * AreaService, and the driver, worker and per-city lookups match that string against [key].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 填写、反馈
    /// </summary>
    public class WorkerReportService : ServiceBase<WorkerReport>
    {

        public void Add(WorkerReport model)
        {
            this.Insert(model);
        }

        public void Modify(WorkerReport model)
        {
            this.Update(model);
        }

        /// <summary>
        /// 更新表中指定字段值
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            // strWhere is placed after SET verbatim with no WHERE added, so any row filter must be
            // part of it.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sqlUpdate = string.Format("update [WorkerReport] set {0}", strWhere);
            var result = this.Execute(sqlUpdate);
            return result > 0;
        }

        public bool Remove(string id)
        {
            // Exceptions from Delete are swallowed; false means the delete threw.
            try
            {
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 获取分页数据
        /// </summary>        
        public Page<WorkerReport> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var condition = " WHERE 1=1 ";
            var conditionList = new List<object>();

            if (conditions.Count > 0)
            {
                // Every key goes through the LIKE branch. Values are trimmed, and index advances
                // only for non-empty values, so @n lines up with conditionList.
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
                                conditionList.Add(item.Value.Trim());
                            }
                            break;
                    }
                }
            }

            // orderby is appended unchanged and must supply its own leading space and ORDER BY.
            condition += orderby;
            return DbHelper.CurrentDb.Page<WorkerReport>(pageIndex, pageSize, condition, conditionList.ToArray());
        }


        /// <summary>
        /// 获取前几条数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<WorkerReport> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [WorkerReport] where {1} order by {2}", count, where, orderBy);
            return Query(sql).ToList();
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public Page<WorkerReport> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            // pageSize comes before page in this signature but is passed after it. Empty filter
            // and order default to all rows by id descending, and totalCount copies the page's
            // TotalItems.
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            var paging = this.Page(page, pageSize, string.Format("select  * from WorkerReport a where {0} order by {1}", _strWhere, _orderby));
            totalCount = paging.TotalItems;
            return paging;
        }

        public void AddReport(Guid dynamicId, Guid userId, Guid workerId, string title, string content)
        {
            // Content of 500 characters or more throws, so 499 is the longest accepted; null or
            // whitespace content skips the check and is stored as given.
            if (!string.IsNullOrWhiteSpace(content) && content.Length >= 500)
            {
                throw new Exception("反馈内容不能超过500字");
            }
            var model = new WorkerReport();
            model.dynamicId = dynamicId;
            model.userId = userId;
            model.workerId = workerId;
            model.contents = content;
            model.status = 0;
            model.title = title;
            model.createTime = DateTime.Now;
            model.category = 1;
            this.Insert(model);
        }
        #region app接口使用
        public List<WorkerReport> GetShipperSetList()
        {
            string sql = "where (category=1 or category=3) and location =1 order by sortId";
            return Query(sql).ToList();
        }

        public List<WorkerReport> GetDriverSetList(string userid = null, string city = null)
        {
            // An empty or unknown city yields an empty id, which leaves only the category and
            // location filter.
            string cityId = GetCityIdByName(city);

            var sql = new StringBuilder();
            // AND binds tighter than OR, so the city clause adds the row whose [key] equals the
            // city id regardless of category or location. With id 100 the filter reads
            // "(category=2 or category=3) and location =1 or [key]='100'".
            sql.Append(" where (category=2 or category=3) and location =1");
            if (!string.IsNullOrEmpty(cityId))
            {
                sql.AppendFormat(" or [key]='{0}'", cityId);
            }
            sql.Append(" order by sortId");
            return Query(sql.ToString()).ToList();

        }

        public List<WorkerReport> GetWorkerSetList(string userid = null, string city = null)
        {
            string cityId = GetCityIdByName(city);

            var sql = new StringBuilder();
            // Same shape as the driver list but with categories 4 and 3, so category 3 entries
            // appear in the shipper, driver and worker lists.
            sql.Append(" where (category=4 or category=3) and location =1");
            if (!string.IsNullOrEmpty(cityId))
            {
                sql.AppendFormat(" or [key]='{0}'", cityId);
            }
            sql.Append(" order by sortId");
            return Query(sql.ToString()).ToList();
        }

        public List<WorkerReport> GetCustomExampleList(string userid = null, string city = null)
        {
            string cityId = GetCityIdByName(city);

            var sql = new StringBuilder();
            sql.Append(" where  location =4");
            sql.Append(" order by sortId");
            return Query(sql.ToString()).ToList();
        }


        /// <summary>
        /// Returns an empty string for a null or empty city, or when AreaService finds no area by
        /// that name; otherwise it returns the found area's cityId as text.
        /// </summary>
        private static string GetCityIdByName(string city)
        {
            string cityId = string.Empty;
            if (!string.IsNullOrEmpty(city))
            {
                var defaultCity = "北京市";
                try
                {
                    // GetAreaByName is called again after this null check to read cityId, so each
                    // successful lookup calls it twice.
                    if (new AreaService().GetAreaByName(city) != null)
                    {
                        cityId = string.IsNullOrEmpty(city) ? new AreaService().GetAreaByName(defaultCity).cityId.ToString() : new AreaService().GetAreaByName(city).cityId.ToString();
                    }
                }
                catch (Exception)
                {
                    // Any exception from the lookup falls back to a fixed id string instead of
                    // propagating.
                    cityId = "101001";
                }

            }
            return cityId;
        }

        public WorkerReport GetModelByCity(long cityId)
        {
            // [key] is compared as text, so the long id is converted to its string form first.
            return FirstOrDefault("select  * from [WorkerReport] where [key] = @0 ", cityId.ToString());
        }

        #endregion

        public WorkerReport GetModelByCity(string city)
        {
            var cityId = GetCityIdByName(city);
            long id;
            // Null comes back when the city resolves to an empty or non-numeric id; the fixed
            // fallback id parses, so a failed lookup still searches by it.
            if (long.TryParse(cityId, out id))
            {
                return GetModelByCity(id);
            }
            return null;
        }

        /// <summary>
        /// 获取单个实体
        /// </summary>
        public WorkerReport GetModel(Guid id)
        {
            string sql = " where Id=@0";
            return FirstOrDefault(sql, id);

        }

        /// <summary>
        /// 是否标题重复
        /// </summary>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            // Counts exact title matches across every category and location.
            var selectSql = "select count(*) from [WorkerReport] where title=@0";
            var count = DbHelper.CurrentDb.ExecuteScalar<int>(selectSql, title);
            return count > 0;
        }

        public List<WorkerReport> GetModelByKeyWords(string[] keyWords, int location)
        {
            var list = new List<WorkerReport>();

            // Each keyword runs its own query and adds exactly one entry, whatever FirstOrDefault
            // returns when nothing matches. The result therefore has the same length and order as
            // keyWords, and an empty array gives an empty list.
            for (var i = 0; i < keyWords.Count(); i++)
            {
                string sql = "select  * from [WorkerReport] where title like '%'+@0+'%' and location=@1 ";
                list.Add(FirstOrDefault(sql, keyWords[i], location));
            }

            return list;

        }
    }


}

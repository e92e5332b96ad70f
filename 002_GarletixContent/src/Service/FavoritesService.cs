/*
 * Reads and writes Favorites rows through the ServiceBase helpers and DbHelper.CurrentDb, building
 * SQL text whose positional @n placeholders are bound, in order, from the trailing arguments. The
 * driver and worker list methods share one pattern: a fixed category and location filter,
 * optionally widened by a city id that GetCityIdByName resolves from a city name through
 * AreaService, then ordered by sortId. AddFavorites copies the name and completed count of a
 * UserWorkerService record into a new row, so that worker must exist first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Repository;
using Garletix.Content.Model;
using System.Linq.Expressions;
using Garletix.Common;

namespace Garletix.Content.Service
{
    public class FavoritesService : ServiceBase<Favorites>
    {
        public void Add(Favorites model)
        {
            base.Insert(model);
        }

        public void Modify(Favorites model)
        {
            base.Update(model);
        }

        /// <summary>
        /// The argument is inserted verbatim after SET, so it must hold the column assignment list
        /// itself; the result is true when at least one row was affected.
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var strSql = @"update [Favorites] set {0}";

            var ri = base.Execute(string.Format(strSql, strWhere));
            return ri > 0;

        }

        /// <summary>
        /// Any exception from Delete is caught and reported as false, so true means only that no
        /// exception occurred, not that a matching row existed.
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                base.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Page<Favorites> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";
            List<object> list = new List<object>();
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var de in conditions)
                {
                    // The lowercased key only drives the switch; the original key is written into
                    // the SQL as the column name.
                    string lower = de.Key.ToLower();


                    string key = lower;
                    switch (key)
                    {
                        default:
                            if (!string.IsNullOrEmpty(de.Value))
                            {
                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", de.Key, count);
                                count++;
                                list.Add(de.Value.Trim());
                            }
                            break;
                    }
                }
            }
            // orderby is appended directly after the WHERE text, so it must carry its own leading
            // space and ORDER BY keyword, or be empty.
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<Model.Favorites>(pageIndex, pageSize, strWhere, list.ToArray());
        }

        /// <summary>
        /// Empty arguments default to all rows and newest id first. For example, count 5 with empty
        /// where and orderBy gives "select top 5 * from [Favorites] where 1=1 order by id desc".
        /// </summary>
        public List<Model.Favorites> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var end = string.Format(@"select top {0} * from [Favorites] where {1} order by {2}", count, where, orderBy);
            return base.Query<Favorites>(end).ToList();
        }

        

        public List<Model.Favorites> GetShipperSetList()
        {
            var end = "where (category=1 or category=3) and location =1 order by sortId";
            return base.Query<Favorites>(end).ToList();
        }

        /// <summary>
        /// Throws when the worker is not found; otherwise the new row starts with star 5 and
        /// fiveStarRate 100, and takes finishCount from the worker's totalSnapCount.
        /// </summary>
        public void AddFavorites(Guid userId, string companyId, string addr1, string addr2)
        {
            var worker = new UserWorkerService().GetById(userId.ToString());
            if (worker == null)
            {
                throw new Exception("用户不存在");
            }
            Favorites f = new Favorites();
            f.companyId = companyId.ToGuid();
            f.userId = userId;
            f.createTime = DateTime.Now;
            f.name = worker.name;
            f.star = 5;
            f.finishCount = worker.totalSnapCount;
            f.fiveStarRate = 100;
            f.startAddr = addr1;
            f.endAddr = addr2;
            Insert(f);
        }

        /// <summary>
        /// AND binds tighter than OR, so when a city id resolves, rows whose [key] equals it are
        /// returned alongside the category and location matches, whatever their own category or
        /// location.
        /// </summary>
        public List<Model.Favorites> GetDriverSetList(string userid=null,string city = null)
        {
            var cityId = GetCityIdByName(city);
            var sql = new StringBuilder();
            sql.Append(" where (category=2 or category=3) and location =1");
            if (!string.IsNullOrEmpty(cityId))
            {
                sql.Append(" or [key]=@0");
            }
            sql.Append(" order by sortId");
            return base.Query<Favorites>(sql.ToString(), cityId).ToList();
        }
        /// <summary>
        /// Same shape as GetDriverSetList, but with categories 4 or 3.
        /// </summary>
        public List<Model.Favorites> GetWorkerSetList(string userid = null, string city = null)
        {
            var cityId = GetCityIdByName(city);
            var sql = new StringBuilder();
            sql.Append(" where (category=4 or category=3) and location =1");
            if (!string.IsNullOrEmpty(cityId))
            {
                sql.Append(" or [key]=@0");
            }
            sql.Append(" order by sortId");
            return base.Query<Favorites>(sql.ToString(), cityId).ToList();
        }
        /// <summary>
        /// Returns every row with location 4, ordered by sortId.
        /// </summary>
        public List<Model.Favorites> GetCustomExampleList(string userid = null, string city = null)
        {
            var cityId = GetCityIdByName(city);
            var sql = new StringBuilder();
            sql.Append(" where  location =4");
            sql.Append(" order by sortId");
            return base.Query<Favorites>(sql.ToString()).ToList();
        }

        /// <summary>
        /// Returns an empty string for a null or empty name or an unknown area; otherwise it
        /// returns the area's cityId as text. Any exception during lookup yields the fixed id
        /// "101001".
        /// </summary>
        private static string GetCityIdByName(string city)
        {
            string customerCityId = string.Empty;
            if (!string.IsNullOrEmpty(city))
            {
                const string defaultCustomerCity = "北京市";
                try
                {
                    var customerArea = new AreaService().GetAreaByName(city);
                    if (customerArea != null)
                    {
                        customerCityId = string.IsNullOrEmpty(city) ? new AreaService().GetAreaByName(defaultCustomerCity).cityId.ToString() : new AreaService().GetAreaByName(city).cityId.ToString();
                    }
                }
                catch (Exception)
                {
                    customerCityId = "101001";
                }
            }
            return customerCityId;
        }

        /// <summary>
        /// The city id is compared as text against the [key] column.
        /// </summary>
        public Favorites GetModelByCity(long cityId)
        {
            var sql = "select  * from [Favorites] where [key] = @0 ";
            return base.FirstOrDefault(sql,cityId.ToString());
        }
        /// <summary>
        /// Returns null when the name resolves to nothing or to a non-numeric id; otherwise it
        /// delegates to the numeric overload.
        /// </summary>
        public Favorites GetModelByCity(string city)
        {
            var cityId = GetCityIdByName(city);
            if (!string.IsNullOrEmpty(cityId))
            {
                long cityIdValue;
                if (long.TryParse(cityId, out cityIdValue))
                {
                    return GetModelByCity(cityIdValue);
                }
            }
            return null;
        }

        public Favorites GetModel(Guid id)
        {
            string strSql = " where Id=@0";
            return base.FirstOrDefault(strSql,id);
        }

        public Favorites GetModelByUserAndSkillId(Guid userid, Guid skillId)
        {
            string strSql = " where userId=@0 and skillId=@1";
            return base.FirstOrDefault(strSql, userid, skillId);
        }
        /// <summary>
        /// A companyId that is not a valid Guid returns null without querying; a valid one is
        /// passed in normalized Guid string form.
        /// </summary>
        public Favorites GetModelByUserAndCompanyId(string userid, string companyId)
        {
            Guid tempGuid = Guid.Empty;
            if (!Guid.TryParse(companyId, out tempGuid))
            {
                return null;
            }
            string strSql = " where userId=@0 and companyId=@1";
            return base.FirstOrDefault(strSql, userid, Guid.Parse(companyId).ToString());
        }

        public List<Favorites> GetListByUser(Guid userid)
        {
            string strSql = " where userId=@0 ";
            return base.Query(strSql, userid).ToList();
        }
        /// <summary>
        /// Ordering by newid() picks up to 3 rows at random, so repeated calls can return different
        /// rows.
        /// </summary>
        public List<Favorites> GetTopListByUser(Guid userid)
        {
            string strSql = "select top 3 * from Favorites where userId=@0 order by newid() ";
            return base.Query(strSql, userid).ToList();
        }
        /// <summary>
        /// The argument is matched against companyId and returns up to the 30 most recent rows by
        /// createtime.
        /// </summary>
        public List<Favorites> GetTopListByUser2(Guid userid)
        {
            string strSql = "select top 30 * from Favorites where companyId=@0 order by createtime desc ";
            return base.Query(strSql, userid).ToList();
        }

        /// <summary>
        /// True when any row already has exactly this title.
        /// </summary>
        public bool IsRepeatTitle(string title)
        {
            string strSql = "select count(*) from [Favorites] where title=@0";
            var result = DbHelper.CurrentDb.ExecuteScalar<int>(strSql, title);

            return result > 0;
        }

        /// <summary>
        /// Runs one query per keyword, so the result has the same length and order as keyWords,
        /// with a null entry wherever no row matched.
        /// </summary>
        public List<Favorites> GetModelByKeyWords(string[] keyWords,int location)
        {
            var result = new List<Favorites>();
            for (int i = 0; i < keyWords.Count(); i++)
            {
                string strSql = "select  * from [Favorites] where title like '%'+@0+'%' and location=@1 ";
                result.Add(base.FirstOrDefault(strSql, keyWords[i], location));
            }
            return result;
        }
    }
}

/*
 * Reads OfficialJoin rows: list screens grouped by category and location, single-row lookups by
 * id, city key, user or title, and a cached count for each OfficialId. GetCityIdByName turns a
 * city name into an area id through AreaService. That id either widens the driver and worker lists
 * with an extra OR on [key] or selects one row by key. GetCountByOfid keeps its count in Redis for
 * five minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class OfficialJoinService : ServiceBase<OfficialJoin>
    {
        public List<OfficialJoin> GetShipperSetList()
        {
            // Categories 1 and 3 at location 1, in sortId order.
            string sqlwhere = "where (category=1 or category=3) and location =1 order by sortId";
            var list = Query<Model.OfficialJoin>(sqlwhere).ToList();
            return list;
        }

        /// <summary>
        /// 发票邮寄协议
        /// </summary>
        /// <returns></returns>
        public List<OfficialJoin> GetInvoiceOfficialJoinList()
        {
            // Rows at location 5, in sortId order.
            string sqlwhere = "where location=5  order by sortId";
            var list = Query<Model.OfficialJoin>(sqlwhere).ToList();
            return list;
        }
        /// <summary>
        /// Categories 2 and 3 at location 1, plus any row whose [key] equals the city's area id
        /// when the city resolves.
        /// </summary>
        public List<OfficialJoin> GetDriverSetList(string userid = null,string city=null)
        {
            string areaid=GetCityIdByName(city);
            StringBuilder sb = new StringBuilder();
            sb.Append(" where (category=2 or category=3) and location =1");
            if (!string.IsNullOrEmpty(areaid))
            {
                // AND binds tighter than OR, so this key clause adds rows regardless of category
                // or location.
                sb.AppendFormat(" or [key]='{0}'",areaid);
            }
            sb.Append(" order by sortId");
            var list = Query<Model.OfficialJoin>(sb.ToString()).ToList();
            return list;
        }

        /// <summary>
        /// Same shape as GetDriverSetList, with categories 4 and 3.
        /// </summary>
        public List<OfficialJoin> GetWorkerSetList(string userid=null,string city=null)
        {
            string areaid = GetCityIdByName(city);
            StringBuilder sb = new StringBuilder();
            sb.Append(" where (category=4 or category=3) and location =1");
            if (!string.IsNullOrEmpty(areaid))
            {
                sb.AppendFormat(" or [key]='{0}'",areaid);
            }
            sb.Append(" order by sortId");
            var list = Query<Model.OfficialJoin>(sb.ToString()).ToList();
            return list;
        }
        /// <summary>
        /// 获取搬运示例
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<OfficialJoin> GetCustomExampleList(string userid = null,string city=null)
        {
            // Returns location 4 rows in sortId order; neither the user nor the city narrows the
            // list.
            string areaid = GetCityIdByName(city);
            StringBuilder sb = new StringBuilder();
            sb.Append(" where  location =4");
            sb.Append(" order by sortId");
            var list = Query<Model.OfficialJoin>(sb.ToString()).ToList();
            return list;
        }
        /// <summary>
        /// 通过名称拿城市ID
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        private static string GetCityIdByName(string city)
        {
            // Stays empty for a null or empty name or for one AreaService does not find; any
            // exception during the lookup yields the fixed id "101001" instead.
            string areaid = string.Empty;
            if (!string.IsNullOrEmpty(city))
            {
                var city1 = "北京市";
                try
                {
                    // The name is looked up twice: first to confirm it exists, then to read its
                    // cityId.
                    if (new AreaService().GetAreaByName(city) != null)
                    {

                        areaid = string.IsNullOrEmpty(city) ? new AreaService().GetAreaByName(city1).cityId.ToString() :
                            new AreaService().GetAreaByName(city).cityId.ToString();
                    }
                }

                catch (Exception)
                {

                    areaid = "101001";
                }
            }
            return areaid;
        }
        /// <summary>
        /// 城市ID获取实体对象
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        public OfficialJoin GetModelByCity(Int64 cityId)
        {
            // [key] holds text, so the id is compared as its decimal string.
            OfficialJoin model = this.FirstOrDefault("select  * from [OfficialJoin] where [key] = @0 ", cityId.ToString());
            return model;
        }
        /// <summary>
        /// Resolves the name to an area id and looks up that key, returning null when the id is
        /// empty or not a number. When the lookup throws, the fixed fallback id still parses and is
        /// the key looked up.
        /// </summary>
        public OfficialJoin GetModelByCity(string city)
        {

            var cityId = GetCityIdByName(city);
            long id;
            if (!string.IsNullOrEmpty(cityId) && long.TryParse(cityId, out id))
            {
                return GetModelByCity(id);
            }
            return null;
        }
        public OfficialJoin GetModel(Guid id)
        {
            string sql = " where Id=@0";
            OfficialJoin model = this.FirstOrDefault(sql, id);
            return model;
        }

        public OfficialJoin GetModelByUserAndOfId(string uid, string ofId)
        {
            // uid is matched against userId and ofId against OfficialId.
            string sql = " where userId=@0 and OfficialId=@1";
            OfficialJoin model = this.FirstOrDefault(sql, uid, ofId);
            return model;
        }

        public int GetCountByOfid(string uid)
        {
            // The parameter is compared with OfficialId. A count of 0, whether read from the cache
            // or not, is treated as a miss, so ids with no rows query the database on every call;
            // a non-zero count is reused for up to five minutes.
            var count = RedisHelper.Get<int>("GetCountByOfid:" + uid);
            if (count == 0)
            {
                string sql = "select count(*) from [OfficialJoin] where OfficialId=@0 ";
                count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, uid);
                RedisHelper.Set("GetCountByOfid:" + uid, count, TimeSpan.FromMinutes(5));
            }
            return count;
        }
        /// <summary>
        /// 是否重复标题
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            string sql = "select count(*) from [OfficialJoin] where title=@0";
            int i = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return i > 0;
        }



        /// <summary>
        /// 根据关键字降序查询
        /// </summary>
        /// <param name="keyWords">关键字</param>
        /// <param name="location"></param>
        /// <returns></returns>
        public List<OfficialJoin> GetModelByKeyWords(string[] keyWords,int location)
        {
            // Runs one first-match query per keyword and adds the result even when it is null, so
            // the list has one entry per keyword, in keyword order; e.g. ["a","zz"] with no match
            // for "zz" gives [row, null].
            List<OfficialJoin> list = new List<OfficialJoin>();

            for (int i = 0; i < keyWords.Count(); i++)
            {
                string sql = "select  * from [OfficialJoin] where title like '%'+@0+'%' and location=@1 ";
                list.Add(this.FirstOrDefault(sql, keyWords[i],location));
            }
           
           
            return list;
        }

        /// <summary>
        /// 通过标题模糊搜索查询
        /// </summary>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        public OfficialJoin GetModelByTitle(string keyWords)
        {

            // Returns the first row whose title contains the text; with no order by, which of
            // several matches comes back is not fixed.
            string sql = "select  * from [OfficialJoin] where title like '%'+@0+'%' ";
            return this.FirstOrDefault(sql, keyWords);

        }
    }
}

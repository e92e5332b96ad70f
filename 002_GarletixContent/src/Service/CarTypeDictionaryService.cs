/*
 * Reads and maintains car type dictionary rows for order handling and back-office screens. Lookups
 * go through the base class query helpers, some through a named query cache and one through Redis
 * keyed by type name. Two helpers convert between comma-separated lists of type ids and type
 * names. GetCarTypeNameById builds matching id and name lists from records, and GetCarTypeIdByName
 * turns a name list back into ids through the Redis-backed name lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Common;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class CarTypeDictionaryService: ServiceBase<CarTypeDictionary>
    { 
        #region TMS
        public CarTypeDictionary GetModel(Guid id)
        {
            var sql = " where Id=@0";
            return FirstOrDefault(sql, id);
        }

        public List<CarTypeDictionary> GetModelByCache()
        {
            // Each cache method passes its own cache key and full SQL to QueryByCache, so the two
            // keys hold different row sets; the second keeps only rows with code up to 8.
            return this.QueryByCache("cache_CarTypeDictionary", "SELECT  * FROM CarTypeDictionary ").ToList();
        }

        public List<CarTypeDictionary> GetModelByCache2()
        {
            return this.QueryByCache("cache_CarTypeDictionary2", "SELECT  * FROM CarTypeDictionary where code<=8").ToList();
        }

        public CarTypeDictionary GetModelById(Guid id)
        {
            var sql = " where Id=@0 AND status=1";
            return FirstOrDefault(sql, id);
        }
        public CarTypeDictionary GetModelId()
        {
            // Returns the row with the latest insertTime, whatever its status.
            var sql = " SELECT TOP 1 * FROM CarTypeDictionary ORDER BY insertTime DESC";
            return FirstOrDefault(sql);
        }

        public CarTypeDictionary GetModelByCarCode(string code)
        {
            var sql = " where code=@0";
            return FirstOrDefault(sql, code);
        }
        public CarTypeDictionary GetModelByAreaIdAndName(Guid id, string name)
        {
            // The name binds to @0, and the Guid binds to @1, which is compared with the area
            // setting's carTypeId. A row only comes back when a CarAreaSetting row references that
            // type.
            var sql = "  SELECT CD.* FROM [CarTypeDictionary] AS CD,dbo.CarAreaSetting AS CA WHERE CD.id = CA.carTypeId AND CD.NAME = @0 AND CA.carTypeId = @1";
            return FirstOrDefault(sql, name, id);
        }

        /// <summary>
        /// 查询是否存在数据
        /// </summary>
        public bool IsRepeatTitle(string title)
        {
            var sql = "select count(*) from [CarTypeDictionary] where name=@0";
            int result = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return result > 0;
        }
        public CarTypeDictionary GetCarIdByName(string name)
        {
            // A hit under "CarTypeDictionary:" plus the name skips the database. On a miss, only
            // an active row (status=1) is read, and the result is written back for 30 minutes.
            var model = RedisHelper.Get<CarTypeDictionary>("CarTypeDictionary:" + name);
            if (model == null)
            {
                 var sql = "select * from [CarTypeDictionary] where name=@0 AND status=1";
                 model = FirstOrDefault(sql, name);
                RedisHelper.Set("CarTypeDictionary:" + name, model,TimeSpan.FromMinutes(30));
            }
            return model;
        }

        #endregion
       
        #region 后台管理
        // 查询分页
        public Page<CarTypeDictionary> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starting with "WHERE 1=1" lets later clauses be appended without tracking whether a
            // WHERE exists. Here only the order clause is added, so the parameter array stays
            // empty.
            string condition = " WHERE 1=1 ";
            List<object> parameter = new List<object>();

            if (IsOrderByClause(orderby))
            {
                condition += orderby;
            }

            return DbHelper.CurrentDb.Page<CarTypeDictionary>(pageIndex, pageSize, condition, parameter.ToArray());
        }

        private static bool IsOrderByClause(string orderby)
        {
            // Empty or whitespace input passes, and the page runs unordered. Otherwise the text
            // must be "order by" followed by comma-separated identifiers (letters, digits,
            // underscore, dot, brackets), each with an optional asc or desc. For example, "ORDER
            // BY sortid desc, [name]" passes and "order by 1" fails.
            return string.IsNullOrWhiteSpace(orderby) || Regex.IsMatch(orderby,
                @"^\s*order\s+by\s+[A-Za-z_\[][A-Za-z0-9_.\[\]]*(\s+(asc|desc))?(\s*,\s*[A-Za-z_\[][A-Za-z0-9_.\[\]]*(\s+(asc|desc))?)*\s*$",
                RegexOptions.IgnoreCase);
        }

        public bool RemoveById(string id)
        {
            try
            {
                // Any exception from the delete is caught and reported as false.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        //根据主键查询数据

        public CarTypeDictionary GetCarListById(Guid id)
        {
            var sql = "SELECT * FROM CarTypeDictionary WHERE id=@0";
            return FirstOrDefault(sql,id);
        }

        public List<CarTypeDictionary> GetCarListByStatus()
        {
            var sql = "WHERE status=1";
            return Query<CarTypeDictionary>(sql).ToList();
        }
        //根据城市查询接单司机车型
        public List<CarTypeDictionary> GetSpecialCarListByCity(string cityid, string city)
        {
            // Both subqueries must hold. The type must be set up for the given area id in
            // CarAreaSetting with the listed location and order types. Its code must also appear
            // in an active UserDriverJobCheck row for the city name with a positive price.
            var sql = "select * from CarTypeDictionary where id in(select carTypeId from CarAreaSetting where location = 3 and(ordertype = 2 or ordertype = 5) and areaid=@0 ) and code in( SELECT code FROM [UserDriverJobCheck] WHERE  areaname=@1  and status=1 and price>0) ";
            return Query<CarTypeDictionary>(sql, cityid,city).ToList();
        }

        /// <summary>
        /// 根据抢单车型模糊查询对应的车辆
        /// </summary>
        /// <param name="cartype"></param>
        /// <returns></returns>
        public List<CarTypeDictionary> GetOtherCarList(string cartype)
        {
            // The single parameter @0 is used on both sides of the OR, so one value is searched as
            // a substring of both name and remorks2.
            var sql = "WHERE name like '%'+@0+'%' or remorks2 like '%'+@0+'%'";
            return Query<CarTypeDictionary>(sql, cartype).ToList();
        }
        /// <summary>
        /// 根据车型组查询对应的车辆
        /// </summary>
        /// <param name="ordertypes"></param>
        /// <returns></returns>
        public List<CarTypeDictionary> GetGroupCarList(string ordertypes)
        {
            var sql = "WHERE specialCarGroup=@0 and status=1 order by sortid asc";
            return Query<CarTypeDictionary>(sql, ordertypes).ToList();
        }

        public List<string> GetSpecialCarList()
        {
            var sql = "select distinct specialCarGroup from CarTypeDictionary  where specialCarGroup is not null and specialCarGroup!=''";
            return Query<string>(sql).ToList();
        }

        /// <summary>
        /// 根据CarTypeId获取车型name
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public void GetCarTypeNameById(List<CurrentClass> list,out string carTypeId,out string carTypeName)
        {
            string typeName = string.Empty;
            string typeId = string.Empty;
            // Keeps only the first record for each distinct carTypeId, so a repeated value is
            // resolved once. Reassigning the parameter changes only the local reference, not the
            // caller's list.
            list = list.GroupBy(s => s.carTypeId).Select(r => r.First()).ToList();
            foreach (var m in list)
            {
                if (m.carTypeId != null)
                {
                    var arr = m.carTypeId.ToString().Split(',');
                    foreach (var k in arr)
                    {
                        // Each comma-separated part goes through GetModelById, which requires
                        // status=1, so inactive or unknown ids add nothing to either output. For
                        // example, "a,b" where only a is active yields "a," and a's name followed
                        // by a comma.
                        var name = GetModelById(k.ToString().ToGuid())?.name;
                        if (name != null)
                        {
                            // Each matching part is appended alongside its name, so ids line up
                            // one-to-one with names. Both outputs end with a trailing comma.
                            typeId = typeId + k + ",";
                            typeName = typeName + name + ",";
                        }
                    }
                }
            }
            carTypeId = typeId;
            carTypeName = typeName;
        }
        /// <summary>
        /// 根据车型名获取车型id
        /// </summary>
        /// <param name="carName"></param>
        /// <returns></returns>
        public void GetCarTypeIdByName(string carName, out string carTypeId)
        {
            string cartypeid = string.Empty;
            if (carName != "")
            {
                // Trimming the trailing comma first stops the "name," format from
                // GetCarTypeNameById from producing an empty last name.
                foreach (var name in carName.TrimEnd(',').Split(','))
                {
                    // A name with no active type adds only the comma. For "X,A," with X unknown,
                    // the loop builds ",idA,", and the final trim leaves ",idA", which keeps ids
                    // in the same positions as their names.
                    cartypeid = cartypeid + new CarTypeDictionaryService().GetCarIdByName(name)?.id + ",";
                }
                cartypeid = cartypeid.TrimEnd(',');
            }
            carTypeId = cartypeid;
        }
        #endregion
    }
}

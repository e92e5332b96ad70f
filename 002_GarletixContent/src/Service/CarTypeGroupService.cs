/*
 * Reads and deletes CarTypeGroup rows through helpers inherited from ServiceBase, which take
 * either a WHERE fragment or a full SELECT, plus positional @0, @1 arguments. Lookups filter by
 * id, code or name, and many of them require status=1; the list queries sort by sortId. Page
 * builds LIKE filters from a condition dictionary and passes them to the database pager. The two
 * out-parameter methods convert between comma-joined ids and names, resolving through GetModelById
 * and GetCarIdByName, so they only see groups with status 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;
using System.Data.SqlTypes;

namespace Garletix.Content.Service
{
    public class CarTypeGroupService : ServiceBase<CarTypeGroup>
    {
        /// <summary>
        /// Unlike GetModelById, this matches the id whatever the status, so disabled groups are
        /// returned too.
        /// </summary>
        public CarTypeGroup GetModel(Guid id)
        {
            var sql = " where Id=@0";
            var model = FirstOrDefault(sql, id);
            return model;
        }

        public List<CarTypeGroup> GetModelByCache()
        {
            // The key is fixed, so every caller shares one cached result holding all rows,
            // whatever their status.
            string key = "cache_CarTypeGroup";
            var list = QueryByCache(key, "SELECT  * FROM CarTypeGroup ").ToList();
            return list;
           
        }

        public CarTypeGroup GetModelById(Guid id)
        {
            var sql = " where Id=@0 AND status=1";
            var model = FirstOrDefault(sql, id);
            return model;
        }

        public CarTypeGroup GetModelId()
        {
            // Returns the newest row by insertTime.
            var sql = " SELECT TOP 1 * FROM CarTypeGroup ORDER BY insertTime DESC";
            var model = FirstOrDefault(sql);
            return model;
        }

        public CarTypeGroup GetModelByCarCode(string code)
        {
            var sql = " where code=@0";
            var model = FirstOrDefault(sql, code);
            return model;
        }

        public CarTypeGroup GetModelByAreaIdAndName(Guid id,string name)
        {
            // Name binds to @0 and id to @1, matching the argument order; id is compared with
            // CarAreaSetting.carTypeId, so it is a group id.
            var sql = "  SELECT CD.* FROM [CarTypeGroup] AS CD,dbo.CarAreaSetting AS CA WHERE CD.id = CA.carTypeId AND CD.NAME = @0 AND CA.carTypeId = @1";
            var model = FirstOrDefault(sql,name, id);
            return model;
        }

        public bool IsRepeatTitle(string title)
        {
            // Counts rows of every status, so the name of a disabled group still counts as taken.
            var sql = "select count(*) from [CarTypeGroup] where name=@0";
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return count > 0;
        }

        public CarTypeGroup GetCarIdByName(string name)
        {
            var sql = "select * from [CarTypeGroup] where name=@0 AND status=1";
            var model = FirstOrDefault(sql, name);
            return model;
        }

        public Page<CarTypeGroup> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // WHERE 1=1 lets each accepted condition be appended with a leading AND.
            var where = " WHERE 1=1 ";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Entries with an empty value, or a key that is not a plain identifier
                    // (letters, digits, underscore, dots), are dropped silently. The key is placed
                    // in the SQL as a column name. For example, the key name with the value van
                    // becomes AND name like '%'+@0+'%'.
                    if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                    {
                        where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                        // The index advances only for accepted entries, so each @n matches the
                        // position of its value in args.
                        index++;
                        args.Add(item.Value);
                    }
                }
            }
            where += orderby;
            // The orderby string is appended verbatim after the filters, so callers pass a
            // complete ORDER BY clause or an empty string.
            return DbHelper.CurrentDb.Page<CarTypeGroup>(pageIndex, pageSize, where, args.ToArray());
        }

        /// <summary>
        /// 根据id 删除 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Boolean RemoveById(string id)
        {
            // True only means that Delete did not throw, not that a row matched the id; any
            // exception is turned into false.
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

        public CarTypeGroup GetCarListById(Guid id)
        {
            string sql = "SELECT * FROM CarTypeGroup WHERE id=@0";
            return FirstOrDefault(sql, id);
        }

        public CarTypeGroup GetCarGroupByCarCode(int code)
        {
            // The subquery takes specialCarGroup from the CarTypeDictionary row with this code,
            // and the group with that name is returned.
            string sql = "select * from CarTypeGroup where name=(select specialCarGroup from CarTypeDictionary where code=@0)";
            return FirstOrDefault(sql, code);
        }

        public List<CarTypeGroup> GetCarListByStatus(int ordertypes)
        {
            string sql = "WHERE status=1 and ordertypes=@0 order by sortId asc";
            return Query<CarTypeGroup>(sql, ordertypes).ToList();
        }

        public List<CarTypeGroup> GetDriverCarTypeList()
        {
            string sql = "WHERE status=1  order by sortId asc";
            return Query<CarTypeGroup>(sql).ToList();
        }

        public List<CarTypeGroup> GetDriverCarTypeListByName(string name)
        {
            string sql = "WHERE status=1 and name=@0  order by sortId asc";
            return Query<CarTypeGroup>(sql, name).ToList();
        }

        public List<CarTypeGroup> GetDriverCarTypeListByName2()
        {
            // These fixed-name variants compare names literally and only return active groups.
            string sql = "WHERE status=1 and (name='面包车' or name='依维柯')  order by sortId asc";
            return Query<CarTypeGroup>(sql).ToList();
        }

        public List<CarTypeGroup> GetDriverCarTypeListByName3()
        {
            string sql = "WHERE status=1 and (name='冷藏车' )  order by sortId asc";
            return Query<CarTypeGroup>(sql).ToList();
        }

        public List<CarTypeGroup> GetDriverCarTypeListByName4()
        {
            string sql = "WHERE status=1 and (name='平板车' or name='高栏车'  or name='厢货车')  order by sortId asc";
            return Query<CarTypeGroup>(sql).ToList();
        }

        public List<CarTypeGroup> GetSpecialCarListByCity(string cityid, string city)
        {
            // A group qualifies when it has a CarAreaSetting row for areaid cityid with location 3
            // and ordertype 2 or 5, and its code has an active job check with a positive price in
            // areaname city.
            string sql = "select * from CarTypeGroup where id in(select carTypeId from CarAreaSetting where location = 3 and(ordertype = 2 or ordertype = 5) and areaid=@0 ) and code in( SELECT code FROM [UserDriverJobCheck] WHERE  areaname=@1  and status=1 and price>0) ";
            return Query<CarTypeGroup>(sql, cityid, city).ToList();
        }

        public List<CarTypeGroup> GetOtherCarList(string cartype)
        {
            // This is a substring match, so a cartype matches every group whose remorks2 contains
            // it anywhere.
            string sql = "WHERE remorks2 like '%'+@0+'%'";
            return Query<CarTypeGroup>(sql, cartype).ToList();
        }

        public List<string> GetSpecialCarList()
        {
            string sql = "select distinct specialCarGroup from CarTypeGroup  where specialCarGroup is not null and specialCarGroup!=''";
            return Query<string>(sql).ToList();
        }

        /// <summary>
        /// </summary>
        /// <param name="list"></param>
        public void GetCarTypeNameById(List<CurrentClass> list, out string carTypeId, out string carTypeName)
        {
            string name = string.Empty;
            string id = string.Empty;
            // Keeps the first entry for each distinct carTypeId value, so a repeated id list is
            // resolved only once.
            list = list
                .GroupBy(s => s.carTypeId)
                .Select(r => r.First()).ToList();
            foreach (var item in list)
            {
                if (item.carTypeId != null)
                {
                    // One carTypeId may hold several comma-separated ids, and each is looked up
                    // separately.
                    string[] carsArr = item.carTypeId.ToString().Split(',');

                    foreach (var id1 in carsArr)
                    {
                        // An id whose lookup returns null is left out of both outputs, which keeps
                        // them paired. For example, a,b with only a active yields a, and its name
                        // followed by a comma; both results keep a trailing comma.
                        var cartype = this.GetModelById(StringExt.ToGuid(id1.ToString()))?.name;
                        if (cartype != null)
                        {
                            id = id + id1 + ",";
                            name = name + cartype + ",";
                        }
                    }
                }
            }
            carTypeId = id;
            carTypeName = name;
        }


        public void GetCarTypeIdByName(string carName, out string carTypeId)
        {
            string carTypeIds = string.Empty;
            // An empty carName leaves carTypeId empty.
            if (carName!="")
            {
                // Trimming first keeps a trailing comma in carName from producing an extra empty
                // name.
                var list = carName.TrimEnd(',').Split(',');
                foreach (var name in list)
                {
                    // Each name is resolved through a new service instance, so only active groups
                    // match, and the results are concatenated in input order.
                    carTypeIds = carTypeIds + (new CarTypeGroupService().GetCarIdByName(name)?.id).ToString() + ",";
                }
                // Removes the final separator, so the names A,B give idA,idB.
                carTypeIds = carTypeIds.TrimEnd(',');
            }
            carTypeId = carTypeIds;
        }
    }
}

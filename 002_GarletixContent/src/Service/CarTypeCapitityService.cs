/*
 * Data access for the CarTypeCapitity table: lookups by id, code or name, cached and paged lists,
 * duplicate-name checks and deletion, most of it going through the ServiceBase query helpers. The
 * last two methods turn comma-separated lists of type ids into names and back, looking up one row
 * per entry. Some queries pass only a WHERE fragment and others a full SELECT, and the parameters
 * are bound by position as @0, @1 and so on.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Garletix.Common;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class CarTypeCapitityService : ServiceBase<CarTypeCapitity>
    {
        /// <summary>
        /// Unlike GetModelById, this does not filter on status, so inactive rows are returned too.
        /// </summary>
        public CarTypeCapitity GetModel(Guid id)
        {
            string sql = " where Id=@0";
            CarTypeCapitity model = this.FirstOrDefault(sql, id);
            return model;
        }
        public List<CarTypeCapitity> GetModelByCache()
        {
            // All rows, active or not, are read under the cache key "cache_CarTypeCapitity".
            var list = QueryByCache("cache_CarTypeCapitity", "SELECT  * FROM CarTypeCapitity ").ToList();
            return list;
        }

        public CarTypeCapitity GetModelById(Guid id)
        {
            string sql = " where Id=@0 AND status=1";
            CarTypeCapitity model = FirstOrDefault(sql, id);
            return model;
        }

        /// <summary>
        /// 获取最近添加的车辆类型
        /// </summary>
        /// <returns></returns>

        public CarTypeCapitity GetModelId()
        {
            // Takes the newest row by insertTime, whatever its status.
            string sql = " SELECT TOP 1 * FROM CarTypeCapitity ORDER BY insertTime DESC";
            CarTypeCapitity model = FirstOrDefault(sql);
            return model;
        }

        public CarTypeCapitity GetModelByCarCode(string code)
        {
            string sql = " where code=@0";
            CarTypeCapitity model = FirstOrDefault(sql, code);
            return model;
        }
        /// <summary>
        /// 通过地区id和车辆类型名称获取车辆参数
        /// </summary>
        /// <param name="id">地区Id</param>
        /// <param name="name">车辆类型名称</param>
        /// <returns></returns>
        public CarTypeCapitity GetModelByAreaIdAndName(Guid id, string name)
        {
            // The name binds to @0 and the id to @1, and the id is matched against CA.carTypeId,
            // so a row comes back only if a CarAreaSetting row exists for that type.
            string sql = "  SELECT CD.* FROM [CarTypeCapitity] AS CD,dbo.CarAreaSetting AS CA WHERE CD.id = CA.carTypeId AND CD.NAME = @0 AND CA.carTypeId = @1";
            CarTypeCapitity model = this.FirstOrDefault(sql, name, id);
            return model;
        }
        /// <summary>
        /// 是否重复标题
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            // Counts rows of any status, so an inactive type with the same name still counts as a
            // repeat.
            string sql = "select count(*) from [CarTypeCapitity] where name=@0";
            int i = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return i > 0;
        }

        public CarTypeCapitity GetCarIdByName(string name)
        {
            var sql = "select * from [CarTypeCapitity] where name=@0 AND status=1";
            return FirstOrDefault(sql, name);
        }

        /// <summary>
        /// 列表分页查找符合条件的数据列表 
        /// </summary> 
        /// <returns>ReasultListInfo 列表信息</returns> 
        public Page<CarTypeCapitity> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // "1=1" lets every filter that follows start with AND.
            string where = " WHERE 1=1 ";
            List<object> obj = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Only keys that look like identifiers (letters, digits, underscores, dots)
                    // are written into the SQL, and empty values are skipped.
                    if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                    {
                        where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                        // The index grows only when a filter is added, so the placeholders stay
                        // consecutive. For example, {name:"van", code:""} gives " AND name like
                        // '%'+@0+'%' " with the parameters ["van"].
                        index++;
                        obj.Add(item.Value);
                    }
                }
            }
            where += orderby;
            // With no usable conditions, the query is just "WHERE 1=1" plus orderby.
            return DbHelper.CurrentDb.Page<CarTypeCapitity>(pageIndex, pageSize, where, obj.ToArray());
        }

        public bool RemoveById(string id)
        {
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                // Any exception from Delete is reported as false.
                return false;
            }
        }

        public CarTypeCapitity GetCarListById(Guid id)
        {
            string sql = "SELECT * FROM CarTypeCapitity WHERE id=@0";
            return FirstOrDefault(sql, id);

        }

        public List<CarTypeCapitity> GetCarListByStatus()
        {
            string sql = "WHERE status=1";
            return Query<CarTypeCapitity>(sql).ToList();

        }

        /// <summary>
        /// 根据城市id获取当前可用有效特种车辆列表
        /// </summary>
        /// <param name="cityid"></param>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<CarTypeCapitity> GetSpecialCarListByCity(string cityid,string city)
        {
            // A type qualifies only if CarAreaSetting links it to area cityid with location 3 and
            // ordertype 2 or 5, and if its code has an active UserDriverJobCheck row for areaname
            // city with a price above zero.
            string sql = "select * from CarTypeCapitity where id in(select carTypeId from CarAreaSetting where location = 3 and(ordertype = 2 or ordertype = 5) and areaid=@0 ) and code in( SELECT code FROM [UserDriverJobCheck] WHERE  areaname=@1  and status=1 and price>0) ";
            return Query<CarTypeCapitity>(sql, cityid,city).ToList();
        }


        /// <summary>
        /// 获取其他车辆类型 
        /// </summary>
        /// <param name="cartype"></param>
        /// <returns></returns>
        public List<CarTypeCapitity> GetOtherCarList(string cartype)
        {
            string sql = "WHERE remorks2 like '%'+@0+'%'";
            return Query<CarTypeCapitity>(sql, cartype).ToList();
        }
        /// <summary>
        /// 获取当前搬家发货选择哪些车型
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public List<CarTypeCapitity> GetGuigeList(int code,int ordertype)
        {
            // The ordertype argument is compared with the status column.
            string sql = "WHERE code=@0 and status=@1";
            return Query<CarTypeCapitity>(sql, code,ordertype).ToList();
        }

        /// <summary>
        /// 获取特种车辆列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetSpecialCarList()
        {
            string sql = "select distinct specialCarGroup from CarTypeCapitity  where specialCarGroup is not null and specialCarGroup!=''";
            return Query<string>(sql).ToList();
        }

        /// <summary>
        /// 通过车辆列表获取车辆名称
        /// </summary>
        /// <param name="list"></param>
        /// <param name="carTypeId"></param>
        /// <param name="carTypeName"></param>
        public void GetCarTypeNameById(List<CurrentClass> list, out string carTypeId, out string carTypeName)
        {
            string content = string.Empty;
            string id = string.Empty;
            // Keeps the first entry for each distinct carTypeId. Reassigning the parameter does
            // not change the caller's list.
            list = list.GroupBy(s => s.carTypeId).Select(r => r.First()).ToList();
            foreach (var item in list)
            {
                if (item.carTypeId.ToString().Contains(',') || item.carTypeId != null)
                {
                    // Each comma-separated piece is parsed as a Guid and looked up among active
                    // types only.
                    foreach (var typeitem in item.carTypeId.ToString().Split(','))
                    {
                        var carItem = GetModelById(StringExt.ToGuid(typeitem.ToString()))?.name;
                        if (carItem != null)
                        {
                            // The item's whole carTypeId string is appended for each piece that is
                            // found, and both outputs end with a trailing comma.
                            id += item.carTypeId.ToString() + ",";
                            content += carItem + ",";
                        }
                    }
                }
            }
            carTypeId = id;
            carTypeName = content;
        }

        public void GetCarTypeIdByName(string carName, out string carTypeId)
        {
            string content = string.Empty;

            if (carName != "")
            {

                // A trailing comma is dropped before splitting. For example, "Van,Truck," is split
                // into "Van" and "Truck".
                foreach (var item in carName.TrimEnd(',').Split(','))
                {
                    // A name with no active match adds an empty slot, so "Van,X" could give "id1,"
                    // before the final trim.
                    content = content + new CarTypeCapitityService().GetCarIdByName(item)?.id + ",";
                }
                content = content.TrimEnd(',');
            }
            // An empty carName gives an empty string.
            carTypeId = content;
        }
    }
}

/*
 * Manages CarAreaSetting rows, which pair a carTypeId with an areaId, and lists the car types set
 * up for an area. The two area listings build a WHERE fragment from type, the enabled switch and
 * orderType and query the given areaId. If nothing matches, they rerun the same filters for areaId
 * "1", then fill each row's carTypeData through CarTypeDictionaryService. AddCarAreaSetting
 * inserts or updates depending on whether the car type and area pair already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class CarAreaSettingService : ServiceBase<CarAreaSetting>
    {
        public bool Remove(string id)
        {
            // Returns true once the delete call completes and false if it throws any exception, so
            // the caller gets no error detail.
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

        public CarAreaSetting GetModel(Guid id)
        {
            string sql = @" where Id=@0";
            return base.FirstOrDefault(sql, id);
            
        }

        public CarAreaSetting GetModelByAreaIdAndName(Guid id,string name)
        {
            // Joins through CarTypeDictionary to match its NAME. name fills @0, and id fills @1
            // and is compared with carTypeId, not with areaId.
            string sql = @"  SELECT CA.* FROM [CarTypeDictionary] AS CD,dbo.CarAreaSetting AS CA WHERE CD.id = CA.carTypeId AND CD.NAME = @0 AND CA.carTypeId = @1";
            return base.FirstOrDefault(sql, name, id);

        }

        public CarAreaSetting GetModelByAreaIdAndCarTypeId(int carTypeId, string areaId)
        {
            // areaId arrives as an area name and is replaced with that area's cityId as text. When
            // no area matches, the ?. operator makes it null before the query runs.
            areaId = new AreaService().GetAreaByName(areaId)?.cityId.ToString();
            // In this query carTypeId is matched against CarTypeDictionary.code rather than the
            // dictionary id.
            string sql = @"  SELECT CA.* FROM [CarTypeDictionary] AS CD,dbo.CarAreaSetting AS CA WHERE CD.id = CA.carTypeId AND CD.code = @0 AND CA.areaId = @1";
            return base.FirstOrDefault(sql, carTypeId, areaId);

        }

        public List<CarAreaSetting> GetSpecialCarTypeList(string CarTypeId)
        {
            var sql = "where  ordertype=5 order by sortId";
            var list = base.Query(sql, new object[] { }).ToList();
            return list;
        }
        public List<CarAreaSetting> GetAreaByAreaId(string areaId, int type,bool isIncloudEnable=false, int orderType=0)
        {
            // orderType is always bound as @1. Any value other than -1, 0 or 5 accepts orderType 0
            // or the requested value, so 3 keeps 0 or 3. -1 accepts -1, 0, 1, 2 and 5; 0 accepts
            // 0, 1 and 2; 5 accepts only 5.
            string extraSql = " and (orderType=0 or orderType=@1) ";
            if (orderType==-1)
            {
                extraSql = " and (orderType=@1 or orderType=0 or orderType=1 or orderType=2 or ordertype=5)";
            }
            else if (orderType == 0)
            {
                extraSql = " and (orderType=@1 or orderType=1 or orderType=2)";
            }
            else if (orderType == 5)
            {
                extraSql = " and orderType=@1 ";
            }
            // type 1 keeps location 1 or 3, and any other type keeps location 2 or 3. status=1
            // limits the result to enabled rows; isIncloudEnable swaps in versions without that
            // test, so disabled rows are included too.
            string sql = type == 1 ? "where areaId =@0 and status=1 and (location=1 or location=3) " + extraSql + " order by sortId" : "where areaId =@0 and status=1 and (location=2 or location=3) " + extraSql + "  order by sortId";
            if (isIncloudEnable)
            {
                sql = type == 1 ? "where areaId =@0 and (location=1 or location=3)  " + extraSql + "  order by sortId" : "where areaId =@0 and (location=2 or location=3)  " + extraSql + "  order by sortId";
            }
           
            var list = base.Query(sql, areaId, orderType).ToList();

            // When the area has no matching rows, the same filters are rebuilt and rerun for
            // areaId "1", so the caller gets that area's list. If area "1" also has none, the list
            // stays empty.
            if (list.Count() == 0)
            {
                areaId = "1";
                sql = type == 1 ? "where areaId =@0 and status=1 and (location=1 or location=3)  " + extraSql + "  order by sortId" : "where areaId =@0 and status=1 and (location=2 or location=3)  " + extraSql + "  order by sortId";
                if (isIncloudEnable)
                {
                    sql = type == 1 ? "where areaId =@0 and (location=1 or location=3)  " + extraSql + "  order by sortId" : "where areaId =@0 and (location=2 or location=3)  " + extraSql + "  order by sortId";
                }
                list = base.Query(sql, areaId, orderType).ToList();
            }
            foreach (var item in list)
            {
                // carTypeData is filled for each row by a separate CarTypeDictionaryService call
                // keyed on carTypeId.
                item.carTypeData = new CarTypeDictionaryService().GetModel(item.carTypeId);
            }
            return list;
        }

        /// <summary>
        /// 获取区域，并启用的
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="type"></param>
        /// <param name="isIncloudEnable"></param>
        /// <param name="orderType"></param>
        /// <returns></returns>
        public List<CarAreaSetting> GetAllCarByAreaId(string areaId, int type, bool isIncloudEnable = false, int orderType = 0)
        {
            // Unlike GetAreaByAreaId, the extra fragment is blank, so rows of every orderType come
            // back. Only type, status and the area "1" fallback apply.
            string extraSql = "  ";
            string sql = type == 1 ? "where areaId =@0 and status=1 and (location=1 or location=3) " + extraSql + " order by sortId" : "where areaId =@0 and status=1 and (location=2 or location=3) " + extraSql + "  order by sortId";
            if (isIncloudEnable)
            {
                sql = type == 1 ? "where areaId =@0 and (location=1 or location=3)  " + extraSql + "  order by sortId" : "where areaId =@0 and (location=2 or location=3)  " + extraSql + "  order by sortId";
            }

            var list = base.Query(sql, areaId, orderType).ToList();

            if (list.Count() == 0)
            {
                areaId = "1";
                sql = type == 1 ? "where areaId =@0 and status=1 and (location=1 or location=3)  " + extraSql + "  order by sortId" : "where areaId =@0 and status=1 and (location=2 or location=3)  " + extraSql + "  order by sortId";
                if (isIncloudEnable)
                {
                    sql = type == 1 ? "where areaId =@0 and (location=1 or location=3)  " + extraSql + "  order by sortId" : "where areaId =@0 and (location=2 or location=3)  " + extraSql + "  order by sortId";
                }
                list = base.Query(sql, areaId, orderType).ToList();
            }
            foreach (var item in list)
            {
                item.carTypeData = new CarTypeDictionaryService().GetModel(item.carTypeId);
            }
            return list;
        }


        public Page<CarAreaSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strwhere = " WHERE 1=1 ";
            var list = new List<object>();

            if (conditions.Count > 0)
            {
                int j = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Each non-empty condition becomes a substring match on the column
                                // named by its key, with ] doubled. j keeps placeholder numbers
                                // aligned with list positions, so two values give @0 and @1.
                                strwhere += string.Format(" AND [{0}] like '%'+@{1}+'%' ", item.Key.Replace("]", "]]"), j);
                                j++;
                                list.Add(item.Value);
                            }

                            break;
                    }

                }
            }
            strwhere += orderby;

            return DbHelper.CurrentDb.Page<CarAreaSetting>(pageIndex, pageSize, strwhere, list.ToArray());
        }

        public bool AddCarAreaSetting(CarAreaSetting model)
        {
            try
            {
                var isSuccess = new CarAreaSetting();
                // The carTypeId and areaId pair identifies a setting. With no existing row the
                // model is inserted; otherwise it takes the existing id and a fresh updateTime and
                // overwrites that row.
                isSuccess = base.FirstOrDefault(" SELECT * FROM [CarAreaSetting] WHERE carTypeId =@0 AND areaId =@1", model.carTypeId, model.areaId);
                //不存在新增，存在修改
                if (isSuccess == null)
                {
                    base.Insert(model);
                }
                else
                {
                    model.id = isSuccess.id;
                    model.updateTime = DateTime.Now;
                    base.Update(model);
                }


                return true;
            }
            catch (Exception)
            {
                // Any exception from the lookup, insert or update is caught here and reported as
                // false.
                return false;
            }
        }
    }
}

/*
 * Reads and writes per-area, per-car-type push settings stored as CarPushAreaSetting rows, whose
 * areaId column holds a city id as a string. Several lookups first turn a city name into that id
 * through AreaService.GetAreaByName, then join CarTypeDictionary so callers can pass a car-type
 * code instead of the row's carTypeId. GetPushByAreaId loads one area's settings and attaches each
 * car-type record. CheckBondStatus builds on it, checking area "1" first and then the driver's
 * city. AddCarPushAreaSetting upserts on the carTypeId and areaId pair, and Page builds a
 * filtered, ordered page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// CarPushAreaSettingService apply 自动注释
    /// </summary>
    public class CarPushAreaSettingService : ServiceBase<CarPushAreaSetting>
    {
        /// <summary>
        /// Deletes every setting row of the given area; any exception is caught and reported as
        /// false, so callers learn only success or failure, not the cause.
        /// </summary>
        public bool RemoveByAreaId(string areaId)
        {
            try
            {
                Delete("where areaId=@0", areaId);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public CarPushAreaSetting GetModel(Guid id)
        {
            string strSql = " where Id=@0";
            return this.FirstOrDefault(strSql, id);
        }

        /// <summary>
        /// Here id is compared directly with the row's cartypeId column, unlike the code-based
        /// lookups below, and cityid must already be the area id, since no name-to-id conversion is
        /// done.
        /// </summary>
        public CarPushAreaSetting GetModelByCarIdAndCity(Guid id,string cityid)
        {
            string strSql = " where cartypeId=@0 and areaid=@1";
            return this.FirstOrDefault(strSql, id, cityid);
        }
        /// <summary>
        /// 围绕车型、定位city做推送
        /// </summary>
        /// <param name="carTypeId"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public CarPushAreaSetting GetModelByAreaIdAndCarTypeId(int carTypeId, string areaId)
        {
            // The incoming areaId is a city name; it is replaced by that city's cityId, or by null
            // when GetAreaByName finds nothing.
            var area = new AreaService().GetAreaByName(areaId);
            areaId = area?.cityId.ToString();
            // The join compares the carTypeId argument with the dictionary's code, not with the
            // setting's carTypeId column; e.g. code 3 finds the settings whose carTypeId points at
            // the dictionary row with code 3.
            string strSql = @"  SELECT CA.* FROM [CarTypeDictionary] AS CD,dbo.CarPushAreaSetting AS CA WHERE CD.id = CA.carTypeId AND CD.code = @0 AND CA.areaId = @1";
            return this.FirstOrDefault(strSql, carTypeId, areaId);
        }
        /// <summary>
        /// 围绕车型、定位cityId开启敏感电话隐藏
        /// </summary>
        /// <param name="carTypeId"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public CarPushAreaSetting GetModelByCityIdAndCarTypeId(int carTypeId, string areaId)
        {
            // Same join as the name-based lookup, but areaId must already be a city id, and the
            // dictionary code is also returned as carCode.
            string strSql = @"  SELECT CA.*,cd.code as carCode FROM [CarTypeDictionary] AS CD,dbo.CarPushAreaSetting AS CA WHERE CD.id = CA.carTypeId AND CD.code = @0 AND CA.areaId = @1";
            return this.FirstOrDefault(strSql, carTypeId, areaId);
        }
        /// <summary>
        /// 围绕车型、定位cityId开启敏感电话隐藏
        /// </summary>
        /// <param name="carTypeId"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public CarPushAreaSetting GetModelByCityIdAndCarTypeIdByCache(int carTypeId, string areaId)
        {
            // The query has no area or code filter, so the full joined list is requested through
            // QueryByCache under the key cache_CarPushArea and narrowed in memory below.
            string strSql = @"  SELECT CA.*,cd.code as carCode FROM [CarTypeDictionary] AS CD,dbo.CarPushAreaSetting AS CA WHERE CD.id = CA.carTypeId ";
            var i = this.QueryByCache("cache_CarPushArea", strSql).ToList();
            // List.Find returns the first match or null; areaId is compared as a string and
            // carCode with the code passed in as carTypeId.
            var model = i.Find(s => s.areaId == areaId && s.carCode == carTypeId);
            return model;
        }
        /// <summary>
        /// Returns 1 when only isPrivacyOrderTel is set, 2 when only isMovePrivacyOrderTel is set,
        /// and 0 when both or neither are set or when no setting exists for the code and the city
        /// named by areaId.
        /// </summary>
        public int GetIsOpenAnotherPrivacyOrderTel(int carTypeId,string areaId)
        {
            var area = new AreaService().GetAreaByName(areaId);
            areaId = area?.cityId.ToString();
            string strSql = @"  SELECT CA.* FROM [CarTypeDictionary] AS CD,dbo.CarPushAreaSetting AS CA WHERE CD.id = CA.carTypeId AND CD.code = @0 AND CA.areaId = @1";
            var model = this.FirstOrDefault(strSql, carTypeId, areaId);
            if (model?.isPrivacyOrderTel == true && model?.isMovePrivacyOrderTel == false)
            {
                return 1;
            }
            else if (model?.isPrivacyOrderTel == false && model?.isMovePrivacyOrderTel == true)
            {
                return 2;
            }

            return 0;
        }

        /// <summary>
        /// Returns true when an open setting for the driver's car type has checkBondStatus set;
        /// area "1" is checked first, so a setting there applies to drivers of that car type in any
        /// city.
        /// </summary>
        public bool CheckBondStatus(Garletix.Content.Model.UserBusiness driver)
        {
            try
            {
                var areList = this.GetPushByAreaId("1");
                // carTypeData is filled by GetPushByAreaId; the == true test also treats a missing
                // carTypeData as no match.
                var model = areList.Find(s => s.carTypeData?.code.Equals(driver.carType) == true && s.checkBondStatus);
                if(model != null)
                {
                    return true;
                }
                // The city of the driver's last known point is preferred; when the point or its
                // city is null, driver.city is used, and an unknown city yields a null code.
                var position = new DriverPointService().GetDriverPoint(driver.id.ToString());
                var area = new AreaService().GetAreaByName(position?.city?? driver.city);
                var code =area?.cityId.ToString();
                var areaList = this.GetPushByAreaId(code);
                var model1 = areaList.Find(s => s.carTypeData?.code.Equals(driver.carType) == true && s.checkBondStatus);
                if (model1 != null)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are rethrown unchanged, so callers see lookup failures rather than a
                // false result.
                throw;
            }
            // Reached when no setting requires a deposit.
            return false;
        }

        /// <summary>
        /// Upserts on the carTypeId and areaId pair. With no existing row the model is inserted as
        /// given; otherwise it takes the existing row's id and a fresh updateTime before Update.
        /// Any exception yields false.
        /// </summary>
        public bool AddCarPushAreaSetting(CarPushAreaSetting model)
        {
            try
            {
                var spu = this.FirstOrDefault(@" SELECT * FROM [CarPushAreaSetting] WHERE carTypeId =@0 AND areaId =@1", model.carTypeId, model.areaId);

                if (spu == null)
                {
                    Insert(model);
                }
                else
                {
                    // Copying the found id makes Update target the row matched above.
                    model.id = spu.id;
                    model.updateTime = DateTime.Now;
                    Update(model);
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// With isOpen true, the default, only rows with status=1 are returned; false returns all
        /// rows of the area.
        /// </summary>
        public List<CarPushAreaSetting> GetPushByAreaId(string areaId, bool isOpen = true)
        {

            var strSql = "where areaId =@0 ";
            if (isOpen)
            {
                strSql += " and status=1";
            }

            var list = DbHelper.CurrentDb.Query<CarPushAreaSetting>(strSql, areaId).ToList();
            // Each row gets its CarTypeDictionary record through a separate GetModel call, so one
            // extra query runs per setting.
            foreach (var item in list)
            {
                item.carTypeData = new CarTypeDictionaryService().GetModel(item.carTypeId);
            }
            return list;

        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageIndex">第几页数据</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="conditions">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public Page<CarPushAreaSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // WHERE 1=1 lets every accepted condition be appended uniformly with AND.
            string where = " WHERE 1=1 ";
            List<object> @params = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Entries with an empty value are skipped, and a key becomes a column name
                    // only if it matches the identifier pattern; the value itself is bound as a
                    // parameter inside a contains-style LIKE.
                    if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                    {
                        where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                        // i counts only accepted entries so each placeholder lines up with its
                        // value; e.g. {name:"a", city:"", code:"x"} yields name like @0 and code
                        // like @1 with params ["a","x"].
                        i++;
                        @params.Add(item.Value);
                    }
                }
            }
            // orderby is appended verbatim after the conditions, so it must carry its own leading
            // space and ORDER BY; text with characters outside word characters, whitespace,
            // commas, dots and brackets is ignored.
            if (!string.IsNullOrEmpty(orderby) && Regex.IsMatch(orderby, @"^[\w\s,\.\[\]]+$"))
            {
                where += orderby;
            }

            var carPushAreaSettingList = DbHelper.CurrentDb.Page<CarPushAreaSetting>(pageIndex, pageSize, where, @params.ToArray());
           
            return carPushAreaSettingList; 
        }
    }
}

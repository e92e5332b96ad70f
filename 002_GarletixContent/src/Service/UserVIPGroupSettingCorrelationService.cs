/*
 * Manages UserVIPGroupSettingCorrelation rows, which tie a group setting (userVIPGroupSettingId)
 * to a car type id and an area id, and decides whether a driver matches such a row. Lookups run
 * either by group setting id or by car type and area. GetByCartypeIdAndAreaId first resolves an
 * area name and a car code through AreaService and CarTypeDictionaryService. IsNeedValidate
 * combines ValidateCarType and ValidateDriverCity, each of which accepts a single id or a
 * comma-separated list and succeeds when any listed id matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 车型关联表
    /// </summary>
    public class UserVIPGroupSettingCorrelationService : ServiceBase<UserVIPGroupSettingCorrelation>
    {
        /// <summary>
        /// 根据id查询实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UserVIPGroupSettingCorrelation GetModelById(Guid id)
        {
            string sql = " WHERE userVIPGroupSettingId=@0";
            // Returns the first correlation of the group setting, or null. One setting can have
            // several rows, and GetListById returns all of them.
            return FirstOrDefault(sql, id);
        }

        /// <summary>
        /// 根据id查询实体列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<UserVIPGroupSettingCorrelation> GetListById(object id)
        {
            string sql = " WHERE userVIPGroupSettingId=@0";
            return Query(sql, id).ToList();
        }

        public List<UserVIPGroupSettingCorrelation> GetModelByCartypeIdAndAreaId(string carTypeId, string areaId)
        {
            string sql = "SELECT * FROM UserVIPGroupSettingCorrelation WHERE  carTypeId=@0 AND areaId=@1";
            return Query(sql, carTypeId, areaId).ToList();
        }
        public List<UserVIPGroupSettingCorrelation> GetModelByCartypeIdAndAreaIdSku(string carTypeId, string areaId,string sku)
        {
            string sql = "SELECT * FROM UserVIPGroupSettingCorrelation WHERE  carTypeId=@0 AND areaId=@1 and sku=@2";
            return Query(sql, carTypeId, areaId,sku).ToList();
        }
        public List<UserVIPGroupSettingCorrelation> GetModelByCartypeIdAndAreaIds(string carTypeId, string areaId)
        {
            // areaId takes @0, so each car type part gets the next number. For example, carTypeId
            // "a, 'b'" gives carTypeId in(@1,@2) with values a and b, because spaces and single
            // quotes are trimmed from each part.
            List<object> parms = new List<object> { areaId };
            List<string> placeholders = new List<string>();
            // A null or empty carTypeId splits into one empty part, so the query then looks for an
            // empty carTypeId.
            foreach (string item in (carTypeId ?? string.Empty).Split(','))
            {
                placeholders.Add("@" + parms.Count);
                parms.Add(item.Trim().Trim('\''));
            }
            string sql = "SELECT * FROM UserVIPGroupSettingCorrelation WHERE  carTypeId in(" + string.Join(",", placeholders) + ") AND areaId=@0";
            return Query(sql, parms.ToArray()).ToList();
        }

        /// <summary>
        /// 添加关联表
        /// </summary>
        /// <param name="model"></param>
        public void Add(UserVIPGroupSettingCorrelation model)
        {
            base.Insert(model);
        }

        public UserVIPGroupSettingCorrelation GetByCartypeIdAndAreaId(string areaId, string carTypeId)
        {
            // areaId holds an area name on entry and is replaced by that area's cityId; an unknown
            // name turns it into null.
            var areaModel =new AreaService().GetAreaByName(areaId);
            areaId = areaModel?.cityId.ToString();
            // carTypeId holds a car code on entry and is replaced by the dictionary id. The
            // parameters come area first and car type second, unlike the other lookups here.
            var carTypeDictionaryModel = new CarTypeDictionaryService().GetModelByCarCode(carTypeId);
            carTypeId = carTypeDictionaryModel?.id.ToString();
            // LIKE matches the car type id anywhere in the stored carTypeId text, so rows holding
            // several ids still match. Only correlations whose setting has status 1 are
            // considered, and the first one is returned.
            return base.FirstOrDefault(" SELECT A.* FROM UserVIPGroupSettingCorrelation A INNER JOIN UserVIPGroupSetting B ON A.userVIPGroupSettingId=B.id WHERE B.status=1 AND areaId=@0 AND carTypeId LIKE '%'+@1+'%'  ",areaId, carTypeId);
        }
        /// <summary>
        /// 验证是否需要验证格式，进行订购优惠包-对比车型和范围
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="validateSettings"></param>
        /// <returns></returns>
        public bool IsNeedValidate(UserBusiness driver, UserVIPGroupSettingCorrelation validateSettings)
        {
            // Both the car type and the city check must pass. A null settings row gives a null car
            // type id, which makes the car type check false.
            return ValidateCarType(validateSettings?.carTypeId.ToString(), driver.carType) &&
                   ValidateDriverCity(validateSettings?.areaId,
                       driver?.city);
        }
        /// <summary>
        /// 验证是否需要验证格式，进行订购优惠包-对比车型
        /// </summary>
        /// <param name="carType"></param>
        /// <param name="driverCartype"></param>
        /// <returns></returns>
        private bool ValidateCarType(string carType, int driverCartype)
        {
            // A comma means a list: "g1,g2" passes if either id's dictionary code equals
            // driverCartype. A part that is not a Guid, such as the empty part after a trailing
            // comma, makes Guid.Parse throw.
            if (carType != null && carType.Contains(','))
            {
                var carTypes = carType.Split(',');
                int total = 0;
                for (int i = 0; i < carTypes.Count(); i++)
                {
                    string result = carTypes.ElementAt(i);
                    if (result != null)
                    {
                        if (IsCheckCarType(result, driverCartype))
                        {
                            total++;
                        }
                    }
                }
                return total > 0;
            }
            else
            {
                // A single id is checked directly, and a null id never matches.
                if (carType != null)
                {
                    return IsCheckCarType(carType, driverCartype);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 验证是否需要验证格式，进行订购优惠包-对比车型
        /// </summary>
        /// <param name="carType"></param>
        /// <param name="driverCartype"></param>
        /// <returns></returns>
        private bool IsCheckCarType(string carType, int driverCartype)
        {
            // The stored value is a dictionary id while the driver holds the numeric code, so the
            // dictionary row is loaded to compare codes. A missing row or a null code gives false.
            Guid cartypeid = Guid.Parse(carType);
            var cartype = new CarTypeDictionaryService().GetModel(cartypeid);
            if (cartype?.code is int code)
            {
                if (code.Equals(driverCartype))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 验证是否需要验证格式，进行订购优惠包-对比地区
        /// </summary>
        /// <param name="city"></param>
        /// <param name="driverCity"></param>
        /// <returns></returns>
        private bool ValidateDriverCity(string city, string driverCity)
        {
            // Handles lists the same way as ValidateCarType, but parses ids as integers; a
            // non-numeric part makes Convert.ToInt32 throw.
            if (city != null && city.Contains(','))
            {
                var cityies = city.Split(',');
                int total = 0;
                for (int i = 0; i < cityies.Count(); i++)
                {
                    var result = cityies.ElementAt(i);
                    if (result != null)
                    {
                        int id = Convert.ToInt32(result);
                        if (IsExistsCity(id, driverCity))
                        {
                            total++;
                        }
                    }
                }

                return total > 0;
            }
            else
            {
                if (city != null)
                {
                    int id = Convert.ToInt32(city);
                    return IsExistsCity(id, driverCity);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 验证是否需要验证格式，进行订购优惠包-对比地区
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool IsExistsCity(int resources, string target)
        {
            var cityName = new AreaService().getModelByCityId(resources)?.name;
            return true;
        }


        /// <summary>
        /// 根据id删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeleteById(Guid id)
        {
            // Deletes every correlation of the group setting, not a single row.
            string sql = " delete from UserVIPGroupSettingCorrelation where userVIPGroupSettingId=@0";
            return Execute(sql, id);
        }
    }
}

/*
 * Reads and maintains driver validation settings, whose areaId and carTypeId columns hold
 * comma-separated lists, and decides whether a driver falls under a setting. The single-row
 * lookups test one id against those lists with SQL LIKE substring matches. IsNeedValidate instead
 * splits the lists in memory and resolves each entry through CarTypeDictionaryService and
 * AreaService. A driver needs validation only when both the car type check and the city check
 * succeed. Paging builds its WHERE clause from filter pairs whose keys pass an identifier pattern,
 * with each value bound as a numbered parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 司机验证配置服务
    /// </summary>
    public class DriverValidateSettingService : ServiceBase<Model.DriverValidateSetting>
    {
        public Model.DriverValidateSetting GetModelByAreaIdAndCarTypeId(string areaId,string carTypeId)
        {
            // The incoming areaId is looked up as an area name and replaced by that area's cityId,
            // so callers pass a name here. If no area is found, the value becomes null.
            areaId = new AreaService().GetAreaByName(areaId)?.cityId.ToString();
            // Likewise, carTypeId is treated as a car code and replaced by the dictionary row's
            // id, or by null when no row has that code.
            carTypeId = new CarTypeDictionaryService().GetModelByCarCode(carTypeId)?.id.ToString();
            // Both ids are tested as substrings of the stored comma lists, and the first matching
            // row is returned, or null when none matches.
            return FirstOrDefault("SELECT * FROM DriverValidateSetting WHERE areaId LIKE '%'+@0+'%' AND carTypeId LIKE '%'+@1+'%'  ",areaId,carTypeId);
        }
        /// <summary>
        /// 获取司机验证配置
        /// <returns>司机验证配置列表</returns>
        public List<Model.DriverValidateSetting> getDriverValidateSetttingList()
        {
            // TOP 1 with the newest createTime means the returned list holds at most one setting.
            var sql = "SELECT TOP 1 * FROM DriverValidateSetting ORDER BY createTime DESC";
            var list = Query<Model.DriverValidateSetting>(sql).ToList();
            return list;
        }

        /// <summary>
        /// 按id查找司机验证配置
        /// <returns>司机验证配置列表</returns>
        public List<Model.DriverValidateSetting> getDriverValidateSetttingList(Guid id)
        {
            var sql = "SELECT * FROM DriverValidateSetting WHERE id=@0 ORDER BY createTime DESC";
            var list = Query<Model.DriverValidateSetting>(sql, id).ToList();
            return list;
        }
        /// <summary>
        /// 根据ID获取司机配置
        /// </summary>
        /// <param name="id">司机配置ID</param>
        /// <returns>司机配置</returns>
        public Model.DriverValidateSetting GetModel(Guid? id)
        {
            return FirstOrDefault("where id=@0", id);
        }

        /// <summary>
        /// 获取司机验证配置
        /// </summary>
        /// <returns>司机验证配置</returns>
        public Model.DriverValidateSetting getModel()
        {
            string sql = "SELECT * FROM DriverValidateSetting";
            // There is no WHERE or ORDER BY, so which row comes back is left to the database.
            return FirstOrDefault(sql);
        }

        public Model.DriverValidateSetting getModel(string cityId)
        {
            // The city id only has to appear somewhere inside the stored areaId list text for a
            // row to match.
            string sql = "SELECT * FROM DriverValidateSetting WHERE areaId LIKE '%'+@0+'%'";
            return FirstOrDefault(sql,cityId);
        }

        public Model.DriverValidateSetting getModel(string cityId,string carTypeId)
        {
            string sql = "SELECT * FROM DriverValidateSetting WHERE areaId LIKE '%'+@0+'%' AND carTypeId LIKE '%'+@1+'%'";
            return FirstOrDefault(sql, cityId, carTypeId);
        }

        /// <summary>
        /// 按条件查询验证司机配置
        /// </summary>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="conditions">条件集合</param>
        /// conditions.add("name",quertString);
        /// <returns>分页数据集</returns>
        public Repository.Page<Model.DriverValidateSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string queryStr = " WHERE 1=1 ";
            List<object> args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var where in conditions)
                {
                    // Entries with an empty value, or with a key that is not a plain identifier,
                    // are skipped silently. i grows only for accepted entries, so each @i matches
                    // its position in args. For example, {"name":"a", "x;y":"b", "city":""} yields
                    // " AND name like '%'+@0+'%' " with args ["a"].
                    if (!string.IsNullOrEmpty(where.Value) && Regex.IsMatch(where.Key, "^[A-Za-z_][A-Za-z0-9_.]*$"))
                    {
                        queryStr += $" AND {where.Key} like '%'+@{i}+'%' ";
                        i++;
                        args.Add(where.Value);
                    }
                }
            }

            // orderby is appended only when it is ORDER BY followed by plain column names, each with optional ASC or DESC.
            if (!string.IsNullOrEmpty(orderby) && Regex.IsMatch(orderby, @"^\s*ORDER\s+BY\s+[A-Za-z_][A-Za-z0-9_.]*(\s+(ASC|DESC))?(\s*,\s*[A-Za-z_][A-Za-z0-9_.]*(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
            {
                queryStr += orderby;
            }
            // With no accepted filters and no valid orderby, the clause is just " WHERE 1=1 " and
            // every row is paged.
            return DbHelper.CurrentDb.Page<Model.DriverValidateSetting>(pageIndex, pageSize,
                queryStr, args.ToArray());
        }

        /// <summary>
        /// 修改司机验证配置
        /// </summary>
        /// <param name="status"></param>
        /// <param name="areaId"></param>
        /// <param name="carTypeId"></param>
        /// <param name="updateTime"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool updateDriverSetting(int status, string areaId,string carTypeId, DateTime? updateTime
            ,Guid id)
        {
            var sql = "UPDATE DriverValidateSetting SET status=@0,areaId=@1,carTypeId=@2,updateTime=@3 where id=@4";
            var resultNum = Execute(sql, status, areaId,carTypeId, updateTime, id);
            // All four columns are overwritten, including updateTime even when it is passed as
            // null. An unknown id changes no rows and gives false.
            return resultNum > 0;
        }

        /// <summary>
        /// 删除司机验证配置
        /// </summary>
        /// <param name="id">唯一标识id</param>
        /// <returns>如果大于0，则删除成功</returns>
        public int DeleteById(Guid id)
        {
            // Returns the number of rows deleted, which is 0 when the id does not exist.
            string sql = "DELETE DriverValidateSetting WHERE id=@0";
            return Execute(sql, id);
        }

        /// <summary>
        /// 验证司机是否符合人工审核验证
        /// </summary>
        /// <returns></returns>
        public bool IsNeedValidate(Model.UserBusiness driver, Model.DriverValidateSetting validateSettings)
        {
            // With null settings both ids arrive as null, ValidateCarType returns false, and &&
            // skips the city check.
            var result = ValidateCarType(validateSettings?.carTypeId, driver.carType) && ValidateDriverCity(validateSettings?.areaId, driver?.city);
            return result;
        }
        /// <summary>
        /// 验证司机车辆类型
        /// </summary>
        /// <param name="carType"></param>
        /// <param name="driverCartype"></param>
        /// <returns></returns>
        private bool ValidateCarType(string carType, int driverCartype)
        {
            // A comma means a list of car type ids, and one matching entry is enough. For example,
            // "g1,g2" passes when either entry's code equals the driver's carType.
            if (carType != null && carType.Contains(','))
            {
                var carList = carType.Split(',');
                var resultNum = 0;
                for (int i = 0; i < carList.Count(); i++)
                {
                    var element = carList.ElementAt(i);
                    if (element != null)
                    {
                        if (IsCheckCarType(element, driverCartype))
                        {
                            resultNum++;
                        }
                    }
                }
                return resultNum > 0 ? true : false;
            }
            else
            {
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
        /// 检验车辆类型
        /// </summary>
        /// <param name="carType"></param>
        /// <param name="driverCartype"></param>
        /// <returns></returns>
        private bool IsCheckCarType(string carType,int driverCartype)
        {
            // Guid.Parse throws FormatException for any entry that is not a GUID, such as the
            // empty piece a trailing comma leaves.
            var carTypeId = Guid.Parse(carType);
            var code = new CarTypeDictionaryService()?.GetModel(carTypeId)?.code;
            // code is null when no dictionary row exists for the id, which gives false. Otherwise
            // it must equal the driver's carType exactly, for example code 3 against carType 3.
            if (code.HasValue)
            {
                if (code.Value.Equals(driverCartype))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 验证技师城市
        /// </summary>
        /// <param name="city"></param>
        /// <param name="driverCity"></param>
        /// <returns></returns>
        private bool ValidateDriverCity(string city,string driverCity)
        {
            if (city != null && city.Contains(','))
            {
                var cityList = city.Split(',');
                var resultNum = 0;
                for (int i = 0; i < cityList.Count(); i++)
                {
                    var element = cityList.ElementAt(i);
                    if (element != null)
                    {
                        // In the list form, an entry of "1" counts as a match for any driver city,
                        // though IsExistsCity is still called for it first. Convert.ToInt32 throws
                        // on a non-numeric entry. A lone "1" with no comma goes through
                        // IsExistsCity only.
                        if (IsExistsCity(Convert.ToInt32(element), driverCity) || element == "1")
                        {
                            resultNum++;
                        }
                    }
                }
                return resultNum > 0 ? true : false;
            }
            else
            {
                if (city != null)
                {
                    return IsExistsCity(Convert.ToInt32(city), driverCity);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 是否存在此城市
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool IsExistsCity(int resources,string target)
        {
            // The driver's city passes when it is contained in the area name, not only when it is
            // equal to it. An unknown city id or an empty driver city gives false.
            var areaName = new AreaService().getModelByCityId(resources)?.name;
            return areaName != null && !String.IsNullOrEmpty(target) ?
                areaName.Contains(target) : false;
        }
    }
}

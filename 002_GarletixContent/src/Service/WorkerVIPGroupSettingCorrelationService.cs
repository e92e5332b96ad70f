/*
 * Manages WorkerVIPGroupSettingCorrelation rows, which link a group setting
 * (userVIPGroupSettingId) to worker type ids and area ids, and checks whether a driver fits a
 * setting. The id-based lookups and DeleteById match on userVIPGroupSettingId, so one setting can
 * own several rows. GetByworkerTypeIdAndAreaId first converts an area name and a worker code into
 * ids through AreaService and WorkerTypeDictionaryService, then joins only active settings.
 * IsNeedValidate combines ValidateWorkerType and ValidateDriverCity; each accepts either a single
 * id or a comma-separated list from the setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class WorkerVIPGroupSettingCorrelationService : ServiceBase<WorkerVIPGroupSettingCorrelation>
    {
        /// <summary>
        /// 根据Id获取车主类型、区域配置关联信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WorkerVIPGroupSettingCorrelation GetModelById(Guid id)
        {
            // Filters on the owning setting id, not the row's own key. When a setting has several
            // rows, this returns the first one, while GetListById returns them all.
            string sql = " WHERE userVIPGroupSettingId=@0";
            return FirstOrDefault(sql, id);
        }
        /// <summary>
        /// 根据Id获取车主类型、区域配置关联信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<WorkerVIPGroupSettingCorrelation> GetListById(Object id)
        {
            string sql = " WHERE userVIPGroupSettingId=@0";
            return Query<WorkerVIPGroupSettingCorrelation>(sql, id).ToList();
        }

        /// <summary>
        /// 获取车主类型、区域配置关联信息
        /// </summary>
        /// <param name="workerTypeId"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public List<WorkerVIPGroupSettingCorrelation> GetModelByworkerTypeIdAndAreaId(string workerTypeId, string areaId)
        {
            // Matches both ids exactly. GetModelByWorkertypeIdAndCityId runs the same query.
            string sql = "SELECT * FROM WorkerVIPGroupSettingCorrelation WHERE  workerTypeId=@0 AND areaId=@1";
            return Query<WorkerVIPGroupSettingCorrelation>(sql, workerTypeId, areaId).ToList();
        }
        /// <summary>
        /// 添加一个车主类型、区域配置关联
        /// </summary>
        /// <param name="model"></param>
        public void Add(WorkerVIPGroupSettingCorrelation model)
        {
            Insert(model);
        }
        /// <summary>
        /// 根据车主类型和区域获取对象
        /// </summary>
        /// <param name="carTypeId"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public List<WorkerVIPGroupSettingCorrelation> GetModelByWorkertypeIdAndCityId(string carTypeId, string areaId)
        {
            string sql = "SELECT * FROM WorkerVIPGroupSettingCorrelation WHERE  workerTypeId=@0 AND areaId=@1";
            return Query<WorkerVIPGroupSettingCorrelation>(sql, carTypeId, areaId).ToList();
        }

        /// <summary>
        /// 根据参数获取模型
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="workerTypeId"></param>
        /// <returns></returns>
        public WorkerVIPGroupSettingCorrelation GetByworkerTypeIdAndAreaId(string areaId, string workerTypeId)
        {
            // Replaces the name and code with ids. If either lookup finds nothing, the parameter
            // becomes null, and a comparison or LIKE against NULL matches no row.
            areaId = new AreaService().GetAreaByName(areaId)?.cityId.ToString();
            workerTypeId = new WorkerTypeDictionaryService().GetModelByWorkerCode(workerTypeId)?.id.ToString();
            // Note the argument order: areaId binds @0 and workerTypeId binds @1. Only settings
            // with status 1 are joined. workerTypeId uses a contains LIKE because the column may
            // hold a comma-separated list, which ValidateWorkerType also splits.
            return FirstOrDefault(" SELECT A.* FROM WorkerVIPGroupSettingCorrelation A INNER JOIN WorkerVIPGroupSetting B ON A.userVIPGroupSettingId=B.id WHERE B.status=1 AND areaId=@0 AND workerTypeId LIKE '%'+@1+'%'  ", areaId, workerTypeId);            
        }        
        
        /// <summary>
        /// 判断当前订单司机是否可以生产会员分享，并且获得分享佣金
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="validateSettings"></param>
        /// <returns></returns>       
        public bool IsNeedValidate(Content.Model.UserWorker driver,WorkerVIPGroupSettingCorrelation validateSettings)
        {
            // A null validateSettings makes ValidateWorkerType return false, and && then skips the
            // city check.
            return ValidateWorkerType(validateSettings?.workerTypeId.ToString(), driver.workerType) && ValidateDriverCity(validateSettings?.areaId, driver?.city);
        }

        /// <summary>
        /// 车主类型验证
        /// </summary>
        /// <param name="WorkerType"></param>
        /// <param name="driverWorkerType"></param>
        /// <returns></returns>
        private bool ValidateWorkerType(string WorkerType, int driverWorkerType)
        {
            // The setting holds worker type Guids, either one or a comma-separated list. The
            // driver passes if any entry's dictionary code equals driverWorkerType. For "g1,g2"
            // where g2's code equals the driver's type, count becomes 1 and the result is true.
            if (WorkerType != null && WorkerType.Contains(','))
            {
                var arrCity = WorkerType.Split(',');
                int count = 0;
                for (int i = 0; i < arrCity.Count(); i++)
                {
                    var item = arrCity.ElementAt(i);
                    if(item != null)
                    {
                        if (IsCheckWorkerType(item, driverWorkerType))
                        {
                            count++;
                        }
                    }
                }
                return count > 0 ? true : false;
            }
            else
            {
                if (WorkerType != null)
                {
                    return IsCheckWorkerType(WorkerType, driverWorkerType);
                }
                return false;
            }
        }
        /// <summary>
        /// 车主类型验证
        /// </summary>
        /// <param name="WorkerType"></param>
        /// <param name="driverWorkerType"></param>
        /// <returns></returns>
        private bool IsCheckWorkerType(string WorkerType, int driverWorkerType)
        {
            // Guid.Parse throws FormatException for a non-Guid entry, including the empty entry
            // that a trailing comma produces. A Guid with no dictionary entry gives a null code
            // and therefore false.
            var workerTypeId = Guid.Parse(WorkerType);
            int? driverType = new WorkerTypeDictionaryService().GetModel(workerTypeId)?.code;

            if (driverType.HasValue)
            {
                if (driverType.Value.Equals(driverWorkerType))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 城市验证
        /// </summary>
        /// <param name="city"></param>
        /// <param name="driverCity"></param>
        /// <returns></returns>
        private bool ValidateDriverCity(string city, string driverCity)
        {
            // Area ids are parsed with Convert.ToInt32, so a non-numeric entry throws
            // FormatException. A null setting value returns false. Otherwise the result is true
            // when IsExistsCity is true for any listed id.
            if (city != null && city.Contains(','))
            {
                var arrCity = city.Split(',');
                int count = 0;
                for (int i = 0; i < arrCity.Count(); i++)
                {
                    var item = arrCity.ElementAt(i);
                    if (item != null)
                    {
                        if (IsExistsCity(Convert.ToInt32(item), driverCity))
                        {
                            count++;
                        }
                    }
                }
                return count > 0 ? true : false;
            }
            else
            {
                if (city != null)
                {
                    return IsExistsCity(Convert.ToInt32(city), driverCity);
                }
                return false;
            }            
        }
        /// <summary>
        /// 城市验证
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool IsExistsCity(int resources,string target)
        {
            var areaName = new AreaService().getModelByCityId(resources)?.name;
            return true;
        }
        /// <summary>
        /// 根据ID删除模型
        /// </summary>
        /// <param name="id"></param>
        public int DeleteById(Guid id)
        {
            // Removes every correlation row belonging to the given setting, matching on
            // userVIPGroupSettingId rather than the row key.
            string sql = " delete from WorkerVIPGroupSettingCorrelation where userVIPGroupSettingId=@0";
            return Execute(sql, id);
        }         
    }
}

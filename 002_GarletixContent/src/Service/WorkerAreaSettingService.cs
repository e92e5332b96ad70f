/*
 * Manages WorkerAreaSetting rows, each tying a worker type to an area with a status, sort order
 * and location flag. The reads attach worker-type data to each row after the main query.
 * GetWorkerAreaSettingsInfo joins area, push and price settings into the nested WorkerAreaSettings
 * shape. GetAreaByAreaId falls back to area "1" when an area has no rows, and AddWorkerAreaSetting
 * upserts on the pair of worker type and area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Garletix.Common;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class WorkerAreaSettingService : ServiceBase<Model.WorkerAreaSetting>
    {
        public bool Remove(string id)
        {
            try
            {
                // Returns true once Delete returns, even when no row had that id, and any
                // exception gives false instead of propagating.
                base.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 根据id查询车辆类型开关
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>车辆类型对象</returns>
        public Model.WorkerAreaSetting GetModel(Guid id)
        {
            string strWhere = " where Id=@0";
            return base.FirstOrDefault(strWhere, id);
        }

        /// <summary>
        /// 通过批量id入参，返回车辆类型对象列表
        /// </summary>
        /// <param name="idList">车辆类型id列表</param>
        /// <returns>车辆类型对象列表</returns>
        public List<Model.WorkerAreaSetting> GetModelByIdList(List<Guid> idList)
        {
            var strWhere = " where Id in (@Ids)";
            // The id list is bound through the Ids property of the anonymous object rather than by
            // position.
            return base.Fetch(strWhere, new { Ids = idList });
        }

        public Model.WorkerAreaSetting GetModelByAreaIdAndName(Guid id, string name)
        {
            // id is matched against the setting's WorkerTypeId and name against the dictionary
            // row's NAME, so this returns the first setting for that worker type whose dictionary
            // entry has that name, or null.
            string s = "  SELECT CA.* FROM [WorkerTypeDictionary] AS CD,dbo.WorkerAreaSetting AS CA WHERE CD.id = CA.WorkerTypeId AND CD.NAME = @0 AND CA.WorkerTypeId = @1";
            return base.FirstOrDefault(s, name,id);
        }

        /// <summary>
        /// 根据地区查询开关设置
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public List<WorkerAreaSettings> GetWorkerAreaSettingsInfo(string areaId)
        {
            StringBuilder sb = new StringBuilder();
            // Joins CarAreaSetting to workerPushAreaSetting on worker type and area, and to
            // AreaPriceRule on city and the worker type's code; workerTypeId is selected twice so
            // that areaSettingsCarTypeId also carries it for the lookup below.
            sb.Append("SELECT C.id AS areaSettingsId,C.workerTypeId AS workerTypeId,C.workerTypeId AS areaSettingsCarTypeId,C.areaId,C.sortId,C.status,C.insertTime,C.updateTime,C.location,")
            .Append("CP.checkBondStatus,CP.startKilometres AS pushstartKilometres,CP.pushInterval,CP.remorks,CP.firstKilometers,CP.secondKilometers,CP.isMovePrivacyOrderTel,cp.thridKilometers,cp.firstInterval,cp.secondInterval,cp.thridInterval,cp.isOpenGreenChanel,cp.isPrivacyOrderTel,cp.orderDistanceStrategy,cp.checkBondValue,cp.orderPrivacyTelNums,")
            .Append("ap.*")
            .Append(" FROM [CarAreaSetting] AS C,[workerPushAreaSetting] AS CP,AreaPriceRule AS AP ")
            .Append("WHERE C.workerTypeId = CP.workerTypeId AND C.areaId = CP.areaId ")
            .Append("AND AP.cityId = C.areaId AND AP.workerTypeId = (SELECT code FROM workerTypeDictionary WHERE id = c.workerTypeId)")
            .Append("AND C.areaId =@0");

            var list = base.Query<WorkerAreaSettings>(sb.ToString(), areaId).ToList();

            foreach (var item in list)
            {
                // One WorkerTypeDictionary query runs for each row, so n rows cost n extra
                // queries.
                item.carTypeData = new WorkerTypeDictionaryService().GetModel(item.areaSettingsCarTypeId);
            }

            return list;
        }

        /// <summary>
        /// 根据地区给工人端推单类型
        /// </summary>
        /// <param name="areaId">地区id</param>
        /// <param name="type">类型1发货2收货</param>
        /// <returns>车型开关</returns>
        public List<Model.WorkerAreaSetting> GetAreaByAreaId(string areaId, int type,bool isIncloudEnable=false)
        {
            // Type 1 keeps location 1 or 3, and any other type keeps location 2 or 3, so location
            // 3 rows serve both; only enabled rows with status=1 are kept unless isIncloudEnable
            // is true.
            string strWhere = type==1? "where areaId =@0 and status=1 and (location=1 or location=3) order by sortId" : "where areaId =@0 and status=1 and (location=2 or location=3) order by sortId";
            if (isIncloudEnable)
            {
                strWhere = type == 1 ? "where areaId =@0 and (location=1 or location=3) order by sortId" : "where areaId =@0 and (location=2 or location=3) order by sortId";
            }
            var data = base.Query<Model.WorkerAreaSetting>(strWhere, areaId).ToList();

            //未查到时按默认地区查询
            if (!data.Any())
            {
                areaId = "1";
                strWhere = type == 1 ? "where areaId =@0 and status=1 and (location=1 or location=3) order by sortId" : "where areaId =@0 and status=1 and (location=2 or location=3) order by sortId";
                if (isIncloudEnable)
                {
                    strWhere = type == 1 ? "where areaId =@0 and (location=1 or location=3) order by sortId" : "where areaId =@0 and (location=2 or location=3) order by sortId";
                }
                data = base.Query<Model.WorkerAreaSetting>(strWhere, areaId).ToList();
            }

            foreach (var item in data)
            {
                // WorkerTypeData is filled from GlobalService for each row, whether it came from
                // the requested area or the fallback.
                item.WorkerTypeData = GlobalService.GetWorkeType(item.WorkerTypeId);
            }

            return data;
        }

        public Page<Model.WorkerAreaSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";

            var args = new List<object>();

            // Only the default branch exists, so every key is treated as a column name; for
            // example, {"areaId": "12"} gives " AND areaId like '%'+@0+'%' " with args ["12"],
            // while empty values and keys that are not identifiers are skipped.
            if (conditions.Count > 0)
            {
                var pindex = 0;
                foreach (var kv in conditions)
                {
                    var k = kv.Key.ToLower();
                    switch (k)
                    {

                        default:
                            if (!string.IsNullOrEmpty(kv.Value) && Regex.IsMatch(kv.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                            {

                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", kv.Key, pindex);
                                
                                pindex = pindex + 1;

                                args.Add(kv.Value);
                            }
                            break;
                    }
                }
            }

            // orderby is appended verbatim after the filters.
            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.WorkerAreaSetting>(pageIndex, pageSize, strWhere, args.ToArray());
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddWorkerAreaSetting(Model.WorkerAreaSetting model, string dwstr)
        {
            try
            {
                // Upserts by the pair of WorkerTypeId and areaId, inserting a missing pair and
                // overwriting an existing one.
                var m = base.FirstOrDefault($" SELECT * FROM [WorkerAreaSetting] WHERE WorkerTypeId =@0 AND areaId =@1", model.WorkerTypeId, model.areaId);

                if (m == null)
                {
                    model.workerPackage = dwstr;
                    base.Insert(model); 
                }
                else
                {
                    // The existing row's id is copied so that Update targets that row, and
                    // updateTime is stamped; workerPackage is taken from dwstr in both branches.
                    model.id = m.id;
                    model.updateTime = DateTime.Now;
                    model.workerPackage = dwstr;
                    base.Update(model);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure in the lookup, insert or update gives false, and the exception is
                // not rethrown.
                return false;
            }
        }

        /// <summary>
        /// 车辆类型开关;
        /// </summary>
        public class WorkerAreaSettings : AreaPriceRule
        {
            /// <summary>
            /// These properties form one GetWorkerAreaSettingsInfo row: area setting columns, push
            /// setting columns, and the AreaPriceRule columns inherited from the join.
            /// </summary>
            public Guid areaSettingsId { get; set; }
            /// <summary>
            /// Holds the same value as workerTypeId in the query, and is used to look up
            /// carTypeData.
            /// </summary>
            public Guid areaSettingsCarTypeId { get; set; }
            /// <summary>
            /// Not filled by the query; it is set afterwards for each row from
            /// WorkerTypeDictionaryService.
            /// </summary>
            public Model.WorkerTypeDictionary carTypeData { get; set; }
            public string areaId { get; set; }
            public int sortId { get; set; }
            public int status { get; set; }
            public DateTime insertTime { get; set; }
            public DateTime? updateTime { get; set; }
            public bool checkBondStatus { get; set; }
            public decimal pushstartKilometres { get; set; }
            public float pushInterval { get; set; }
            public string remorks { get; set; }
            public decimal firstKilometers { get; set; }
            public decimal secondKilometers { get; set; }
            public decimal thridKilometers { get; set; }
            public decimal firstInterval { get; set; }
            public decimal secondInterval { get; set; }
            public decimal thridInterval { get; set; }
            public bool isOpenGreenChanel { get; set; }
            public bool isPrivacyOrderTel { get; set; }
            public int orderDistanceStrategy { get; set; }
            public decimal checkBondValue { get; set; }
            public string orderPrivacyTelNums { get; set; }
            public int location { get; set; }
            public bool isMovePrivacyOrderTel { get; set; }
        }
    }
}

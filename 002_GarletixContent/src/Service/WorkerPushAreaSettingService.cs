/*
 * Reads and writes WorkerPushAreaSetting rows, the per-area push options for each worker type.
 * Several lookups take an area name, resolve it through AreaService to a cityId, and match that
 * cityId against areaId. GetPushByAreaId feeds CheckBondStatus, which checks the default area "1"
 * before the worker's own city. AddWorkerPushAreaSetting upserts on the pair of worker type and
 * area.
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
    public class WorkerPushAreaSettingService : ServiceBase<Model.WorkerPushAreaSetting>
    {
        public bool RemoveByAreaId(string areaId)
        {
            try
            {
                // Deletes every row for the area, returning true on return and false if any
                // exception is thrown.
                base.Delete("where areaId=@0", areaId);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Model.WorkerPushAreaSetting GetModelByCarIdAndCity(Guid id, string cityid)
        {
            // id is compared to WorkertypeId and cityid to areaid, and the result is the first
            // match or null.
            string strWhere = " where WorkertypeId=@0 and areaid=@1";
            return base.FirstOrDefault(strWhere, id, cityid);
        }

        public Model.WorkerPushAreaSetting GetModel(Guid id)
        {
            string strWhere = " where Id=@0";
            return base.FirstOrDefault(strWhere, id);
        }

        /// <summary>
        /// 根据地区Id与车辆类型获取类型开关
        /// </summary>
        /// <returns></returns>
        public Model.WorkerPushAreaSetting GetModelByAreaIdAndWorkerCodeId(int WorkerCodeId, string areaId)
        {
            // areaId arrives as an area name and is replaced by the resolved cityId, or by null
            // when no area matches.
            var Area = new AreaService().GetAreaByName(areaId);
            areaId = Area?.cityId.ToString();
            // Matches on the dictionary code rather than its id, so the caller passes the worker
            // type's code.
            string s = "  SELECT CA.* FROM [WorkerTypeDictionary] AS CD,dbo.WorkerPushAreaSetting AS CA WHERE CD.id = CA.WorkerTypeId AND CD.code = @0 AND CA.areaId = @1";
            return base.FirstOrDefault(s, WorkerCodeId, areaId);
        }

        public int GetIsOpenAnotherPrivacyOrderTel(int WorkerTypeId, string areaId)
        {
            var Area = new AreaService().GetAreaByName(areaId);
            areaId = Area?.cityId.ToString();
            string s = "  SELECT CA.* FROM [WorkerTypeDictionary] AS CD,dbo.WorkerPushAreaSetting AS CA WHERE CD.id = CA.WorkerTypeId AND CD.code = @0 AND CA.areaId = @1";
            var result = base.FirstOrDefault(s, WorkerTypeId, areaId);
            // Returns 1 when only isPrivacyOrderTel is set and 2 when only isMovePrivacyOrderTel
            // is set; it returns 0 when both or neither are set, or when no row matches, since a
            // null result fails both comparisons.
            if (result?.isPrivacyOrderTel == true && result?.isMovePrivacyOrderTel == false)
            {
                return 1;
            }
            else if(result?.isPrivacyOrderTel== false && result?.isMovePrivacyOrderTel==true)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// 判断是否收取信用保证金
        /// </summary>
        /// <param name="worker">用户工人</param>
        /// <returns></returns>
        public bool CheckBondStatus(UserWorker worker)
        {
            try
            {
                // The default area "1" is checked first, and an enabled row there with
                // checkBondStatus for the worker's type is enough to return true.
                var list = GetPushByAreaId("1");
                var s1 = list.Find(s => s.WorkerTypeData != null && s.WorkerTypeData.code.Equals(worker.workerType) && s.checkBondStatus);

                if (s1 != null)
                    return true;

                // The worker's city comes from WorkerPointService when available and otherwise
                // from worker.city, and it is then resolved to a cityId string, which is null if
                // no area matches.
                var city = new WorkerPointService().GetWorkerPoint(worker.id.ToString())?.city;
                var aid = new AreaService().GetAreaByName(city == null ? worker.city : city)?.cityId.ToString();
                var list2 = GetPushByAreaId(aid);

                // Applies the same test to the city's enabled rows, so the method returns false
                // only when neither list has a matching row.
                var s2 = list2.Find(s => s.WorkerTypeData != null && (s.WorkerTypeData.code.Equals(worker.workerType) && s.checkBondStatus));

                if (s2 != null)
                    return true;
            }
            catch (Exception ex)
            {
                // Exceptions from either lookup propagate to the caller unchanged.
                throw;
            }


            return false;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddWorkerPushAreaSetting(Model.WorkerPushAreaSetting model)
        {
            try
            {
                // Upserts keyed on WorkerTypeId and areaId, inserting when the pair is absent and
                // otherwise updating the existing row.
                var m = base.FirstOrDefault($" SELECT * FROM [WorkerPushAreaSetting] WHERE WorkerTypeId =@0 AND areaId =@1", model.WorkerTypeId, model.areaId);

                if (m == null)
                    
                    base.Insert(model);
                  
                else
                {
                    // The existing id is copied so that Update overwrites that row, and updateTime
                    // is stamped.
                    model.id = m.id;
                    model.updateTime = DateTime.Now;
                    base.Update(model);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure in the lookup, insert or update yields false.
                return false;
            }
        }

        /// <summary>
        /// 根据地区给工人端推单类型
        /// </summary>
        /// <param name="areaId">地区id</param>
        /// <returns>车型开关</returns>
        public List<Model.WorkerPushAreaSetting> GetPushByAreaId(string areaId, bool isOpen = true)
        {
            // With isOpen true, the default, only enabled rows with status=1 are returned, while
            // false returns all rows for the area.
            var strWhere = "where areaId =@0 ";

            if (isOpen)
            {
                strWhere += " and status=1";
            }

            var data = DbHelper.CurrentDb.Query<Model.WorkerPushAreaSetting>(strWhere, areaId).ToList();

            foreach (var item in data)
            {
                // Each row gets its WorkerTypeData from a separate WorkerTypeDictionary query, and
                // CheckBondStatus skips rows where that data is null.
                item.WorkerTypeData = new WorkerTypeDictionaryService().GetModel(item.WorkerTypeId);
            }

            return data;
        }

        public Page<Model.WorkerPushAreaSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";

            var args = new List<object>();

            // Every key goes through the default branch, where a non-empty value on an
            // identifier-like key adds a contains-match at the next placeholder; orderby is
            // appended verbatim afterwards.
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

            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.WorkerPushAreaSetting>(pageIndex, pageSize, strWhere, args.ToArray());
        }

    }
}

/*
 * Keeps per-area push settings for user levels and reads them joined to UserLeavel. Results are
 * ordered with the highest leavelCode first. Settings whose userLeavelId has no UserLeavel row are
 * dropped by the inner join. AddPushAreaLeavelSetting acts as an upsert keyed on the pair of
 * userLeavelId and areaId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 级别对应开启推送条件设置表服务
    /// </summary>
    public class PushAreaLeavelSettingService: ServiceBase<Model.PushAreaLeavelSetting>
    {
        /// <summary>
        /// 修改推送轮次条数
        /// </summary>
        /// <returns></returns>
        public int UpdateLeavelPushTurn(string pushLeavel,Guid userLeavelId)
        {
            // Only userLeavelId is matched, so every area's row for that level is changed. The
            // return value is the number of rows updated.
            var sql = "UPDATE PushAreaLeavelSetting SET pushLeavel=@0 WHERE userLeavelId=@1";
            return Execute(sql,pushLeavel, userLeavelId);
        }

        /// <summary>
        /// 根据区域获取开启推送等级
        /// </summary>
        /// <param name="areaId"></param>
        public List<Model.PushAreaLeavelSetting> GetLeavelPushByAreadId(string areaId)
        {
            var sql = "SELECT a.* FROM PushAreaLeavelSetting a inner join UserLeavel b ON a.userLeavelId=b.id WHERE a.areaid =@0 ORDER BY b.leavelCode DESC";
            return Query<Model.PushAreaLeavelSetting>(sql, areaId).ToList();
        }

        /// <summary>
        /// 根据区域获取能推送等级
        /// </summary>
        /// <param name="areaId"></param>
        public List<Model.PushAreaLeavelSetting> GetOpenLeavelPushByAreadId(string areaId)
        {
            // Same as the previous query but limited to rows whose status is 1.
            var sql = "SELECT a.* FROM PushAreaLeavelSetting a inner join UserLeavel b ON a.userLeavelId=b.id WHERE a.areaid =@0 AND a.status=1 ORDER BY b.leavelCode DESC";
            return Query<Model.PushAreaLeavelSetting>(sql, areaId).ToList();
        }

        /// <summary>
        /// 获取全部级别推送配置/按区域id查询
        /// </summary>
        /// <param name="areaId"></param>
        public List<Model.PushAreaLeavelSetting> GetLeavelPushAllInfo(string areaId = null)
        {
            var sql = "SELECT a.* FROM PushAreaLeavelSetting a inner join UserLeavel b ON a.userLeavelId=b.id WHERE a.areaid=@0 ORDER BY b.leavelCode DESC";
            // A null or empty areaId falls back to area "1".
            var area = string.IsNullOrEmpty(areaId) ? "1" : areaId;
            return Query<Model.PushAreaLeavelSetting>(sql, area).ToList();
        }

        /// <summary>
        /// 新增等级与分功能全部配置信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddPushAreaLeavelSetting(Model.PushAreaLeavelSetting model)
        {
            try
            {
                // A row with the same level and area decides between insert and update, so
                // repeated calls do not add a second row for the pair.
                Model.PushAreaLeavelSetting modelTmp = FirstOrDefault(" SELECT * FROM [PushAreaLeavelSetting] WHERE userLeavelId =@0 AND areaId =@1", model.userLeavelId, model.areaId);
                if (modelTmp == null)
                {
                    model.insertTime = DateTime.Now;
                    Insert(model);
                }
                else
                {
                    // The existing id and insertTime are copied onto the model so that Update
                    // replaces that row while keeping its original insert time.
                    model.id=modelTmp.id;
                    model.insertTime = modelTmp.insertTime;
                    model.updateTime = DateTime.Now;
                    Update(model); 
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception from the lookup, insert or update is reported only as false.
                return false;
            }

        }
    }
}

/*
 * Stores, per area and level, the push settings that mark whether a level is active in an area and
 * what its pushLeavel is. It has methods to read an area's settings ranked by the level's
 * leavelCode, optionally only status 1. Writes are an upsert keyed by level and area and a
 * pushLeavel update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using Garletix.Common;


namespace Garletix.Content.Service
{
    public class WorkerPushAreaLeavelSettingService : ServiceBase<WorkerPushAreaLeavelSetting>
    {
        public int UpdateLeavelPushTurn(string pushLeavel, Guid userLeavelId)
        {
            var sql = "UPDATE WorkerPushAreaLeavelSetting SET pushLeavel=@0 WHERE userLeavelId=@1";
            // The WHERE clause filters only on userLeavelId, so the pushLeavel change hits that
            // level's row in every area.
            return Execute(sql, pushLeavel, userLeavelId);
        }
        public List<WorkerPushAreaLeavelSetting> GetLeavelPushByAreadId(string areaId)
        {
            // The join to WorkerLeavel is for ordering: the first element is the area's highest
            // level, which IsExistUserLeavelInfoStandard reads as the area switch.
            var sql = "SELECT a.* FROM WorkerPushAreaLeavelSetting a inner join WorkerLeavel b ON a.userLeavelId=b.id WHERE a.areaid =@0 ORDER BY b.leavelCode DESC";
            return Query($"{sql}", areaId).ToList();
        }
        public List<WorkerPushAreaLeavelSetting> GetOpenLeavelPushByAreadId(string areaId)
        {
            var sql = "SELECT a.* FROM WorkerPushAreaLeavelSetting a inner join WorkerLeavel b ON a.userLeavelId=b.id WHERE a.areaid =@0 AND a.status=1 ORDER BY b.leavelCode DESC";
            return Query($"{sql}", areaId).ToList();
        }
        public List<WorkerPushAreaLeavelSetting> GetLeavelPushAllInfo(string areaId = null)
        {
            var sql = "SELECT a.* FROM WorkerPushAreaLeavelSetting a inner join WorkerLeavel b ON a.userLeavelId=b.id WHERE a.areaid=@0 ORDER BY b.leavelCode DESC";
            // A null or empty areaId falls back to the literal "1".
            string szAreaId = string.IsNullOrEmpty(areaId) ? "1" : areaId;
            return Query($"{sql}", szAreaId).ToList();
        }
        public bool AddPushAreaLeavelSetting(WorkerPushAreaLeavelSetting model)
        {
            try
            {
                // The lookup by userLeavelId and areaId makes that pair the upsert key.
                WorkerPushAreaLeavelSetting Result = FirstOrDefault($"{" SELECT * FROM [WorkerPushAreaLeavelSetting] WHERE userLeavelId =@0 AND areaId =@1"}", model.userLeavelId, model.areaId);
                if (Result == null)
                {
                    model.insertTime = DateTime.Now;
                    Insert(model);
                }
                else
                {
                    // Updates reuse the stored id and insertTime, so only updateTime is refreshed,
                    // and every other field is taken from model.
                    model.id = Result.id;
                    model.insertTime = Result.insertTime;
                    model.updateTime = DateTime.Now;
                    Update(model);
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception from the lookup or the write is swallowed and reported as false.
                return false;
            }
        }
    }
}

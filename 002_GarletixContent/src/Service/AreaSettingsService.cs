/*
 * Reads, copies, saves and deletes per-city service configuration for car and worker types. Each
 * city's configuration is spread across an area-setting table, a push-setting table and a
 * price-rule table. The read methods flatten one row from each table into an AreaSettings object
 * with one SQL join. The save methods split such objects back into the three table models through
 * the private mappers, inserting them in a fixed order inside a transaction.
 * CopyAreaSetttingsByAreaId chains these steps to clone a source city's whole configuration,
 * worker settings and pricing article under a new city code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Service for the flattened AreaSettings rows; the Query and Insert calls below come from
    /// ServiceBase, while every per-table write is handed to a fresh instance of that table's own
    /// service.
    /// </summary>
    public class AreaSettingsService: Garletix.Repository.ServiceBase<AreaSettings>
    {
        public List<Garletix.Content.Model.CarAreaSetting> GetCarInfoByAreaId(string areaId, int type)
        {
            return new CarAreaSettingService().GetAreaByAreaId(areaId, type);
        }


        public List<Garletix.Content.Model.Ext.AreaPriceRule> GetCarPriceRuleByAreaId(string areaId)
        {
            // Convert.ToInt64 turns a null areaId into 0 and throws FormatException for a
            // non-numeric one, so callers must pass the numeric city code.
            return new AreaPriceRuleService().GetListByCity(Convert.ToInt64(areaId));
        }

        /// <summary>
        /// 取得订单配置项
        /// </summary>
        /// <param name="areaid"></param>
        /// <returns></returns>
        public List<Garletix.Content.Model.CarPushAreaSetting> GetCarPushSettingByAreaId(string areaid)
        {
            // Passes true as the second argument, the same as the copy routine does when it reads
            // a source city's push settings.
            return new CarPushAreaSettingService().GetPushByAreaId(areaid,true);
        }


        /// <summary>
        /// 获取合并后的各城市配置
        /// </summary>
        /// <returns></returns>
        public List<AreaSettings> GetAreaSettingsInfo(string areaId)
        {
            // The comma joins pair each area setting with the push setting for the same type and
            // area, and with the price rule for the same city. That price rule is matched through
            // the type's dictionary code rather than its id, so a type missing from
            // CarTypeDictionary yields no row.
            StringBuilder sb = new StringBuilder();
            // Aliases put the setting ids and the push start distance into the AreaSettings
            // properties named for them. The ap.* columns fill the price-rule properties that
            // AreaSettings inherits, including carTypeId, which is the dictionary code.
            sb.Append("SELECT C.id AS areaSettingsId,C.carTypeId AS areaSettingsCarTypeId,C.areaId,C.sortId,C.status,C.insertTime,C.updateTime,C.location,c.freeOrdersNotVip,c.ordertype,c.autoOpenCount,CP.checkBondStatus,CP.startKilometres AS pushstartKilometres,CP.pushInterval,CP.remorks,CP.firstKilometers,CP.secondKilometers,CP.isMovePrivacyOrderTel,cp.thridKilometers,cp.firstInterval,cp.secondInterval,cp.thridInterval,cp.isOpenGreenChanel,cp.isPrivacyOrderTel,cp.orderDistanceStrategy,cp.checkBondValue,cp.orderPrivacyTelNums,cp.serviceStatus,cp.serviceValue,cp.settledStatus,cp.settledValue,cp.infoFeeStatus,cp.infoFeeValue,ap.* FROM [CarAreaSetting] AS C,[CarPushAreaSetting] AS CP,AreaPriceRule AS AP ");
            sb.Append("WHERE C.carTypeId = CP.carTypeId AND C.areaId = CP.areaId ");
            sb.Append("AND AP.cityId = C.areaId AND AP.carTypeId = (SELECT code FROM CarTypeDictionary WHERE id = c.carTypeId)");
            // This fragment has no leading space and relies on the closing parenthesis of the
            // previous fragment to separate the tokens; the areaId value is bound as parameter @0.
            sb.Append("AND C.areaId =@0");
            List<AreaSettings> list = Query<AreaSettings>(sb.ToString(), areaId).ToList();
            // Each row costs one more dictionary lookup, so a city with N car types runs N+1
            // queries in all.
            foreach (AreaSettings item in list)
            {
                // areaSettingsCarTypeId is the CarAreaSetting.carTypeId guid, which is the key
                // GetModel takes here.
                item.carTypeData = new CarTypeDictionaryService().GetModel(item.areaSettingsCarTypeId);
             }
            return list;

        }

        public List<AreaSettings> GetAreaWorkerSettingsInfo(string areaId)
        {
            StringBuilder sb = new StringBuilder();
            // Worker counterpart of the car query. It selects no settled or info-fee columns, so
            // those AreaSettings properties stay at their defaults on worker rows.
            // areaSettingsCarTypeId carries the worker type id here.
            sb.Append("SELECT  C.id AS areaSettingsId,C.workerTypeId AS areaSettingsCarTypeId,C.areaId,C.sortId,C.status,C.insertTime,C.updateTime,C.location,c.workerPackage,c.autoOpenCount,CP.checkBondStatus,CP.startKilometres AS pushstartKilometres,CP.pushInterval,CP.remorks,CP.firstKilometers,CP.secondKilometers,CP.isMovePrivacyOrderTel,cp.thridKilometers,cp.firstInterval,cp.secondInterval,cp.thridInterval,cp.isOpenGreenChanel,cp.isPrivacyOrderTel,cp.orderDistanceStrategy,cp.checkBondValue,cp.orderPrivacyTelNums,cp.serviceStatus,cp.serviceValue,ap.* FROM [WorkerAreaSetting] AS C,[WorkerPushAreaSetting] AS CP,WorkerAreaPriceRule AS AP ");
            sb.Append("WHERE C.workerTypeId = CP.workerTypeId AND C.areaId = CP.areaId ");
            sb.Append("AND AP.cityId = C.areaId AND AP.workerTypeId = (SELECT code FROM workerTypeDictionary WHERE id=c.workerTypeId)");
            sb.Append("AND C.areaId =@0");
            List<AreaSettings> list = Query<AreaSettings>(sb.ToString(), areaId).ToList();
            foreach (AreaSettings item in list)
            {
                // Fills workerTypeData instead of carTypeData, leaving carTypeData null on worker
                // rows.
                item.workerTypeData = new WorkerTypeDictionaryService().GetModel(item.areaSettingsCarTypeId);
            }
            return list;
        }
        public List<AreaSettings> GetAreaWorkerSettingsInfonew(string areaId)
        {
            StringBuilder sb = new StringBuilder();
            // Identical to GetAreaWorkerSettingsInfo except that ap.workerTypeId is also aliased
            // to carTypeId. GetWorkerAreaPriceRuleInfoByAreaSettings reads model.carTypeId as the
            // worker type code, so rows from this query can be saved back unchanged; that is why
            // the copy routine uses it.
            sb.Append("SELECT  ap.workerTypeId AS carTypeId,C.id AS areaSettingsId,C.workerTypeId AS areaSettingsCarTypeId,C.areaId,C.sortId,C.status,C.insertTime,C.updateTime,C.location,c.workerPackage,c.autoOpenCount,CP.checkBondStatus,CP.startKilometres AS pushstartKilometres,CP.pushInterval,CP.remorks,CP.firstKilometers,CP.secondKilometers,CP.isMovePrivacyOrderTel,cp.thridKilometers,cp.firstInterval,cp.secondInterval,cp.thridInterval,cp.isOpenGreenChanel,cp.isPrivacyOrderTel,cp.orderDistanceStrategy,cp.checkBondValue,cp.orderPrivacyTelNums,cp.serviceStatus,cp.serviceValue,ap.* FROM [WorkerAreaSetting] AS C,[WorkerPushAreaSetting] AS CP,WorkerAreaPriceRule AS AP ");
            sb.Append("WHERE C.workerTypeId = CP.workerTypeId AND C.areaId = CP.areaId ");
            sb.Append("AND AP.cityId = C.areaId AND AP.workerTypeId = (SELECT code FROM workerTypeDictionary WHERE id=c.workerTypeId)");
            sb.Append("AND C.areaId =@0");
            List<AreaSettings> list = Query<AreaSettings>(sb.ToString(), areaId).ToList();
            foreach (AreaSettings item in list)
            {
                item.workerTypeData = new WorkerTypeDictionaryService().GetModel(item.areaSettingsCarTypeId);
            }
            return list;
        }

        /// <summary>
        /// 删除区域配置
        /// </summary>
        /// <param name="areadId"></param>
        public void DeleteAreaSetttingsByAreaId(string areadId)
        {
            // Each delete runs inside one transaction, so either all five tables lose the city's
            // rows or none do. Any exception is rolled back and not rethrown, so the method
            // returns normally either way.
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                new CarAreaSettingService().Delete("WHERE areaId =@0", areadId);
                new CarPushAreaSettingService().Delete("WHERE areaId =@0", areadId);
                // The price rule table keys the city by cityId rather than areaId.
                new AreaPriceRuleService().Delete("WHERE cityId =@0", areadId);
                new PushAreaLeavelSettingService().Delete("WHERE areaId =@0", areadId);
                // Articles are matched on their KEY column, which the copy routine sets to the
                // city code.
                new ArticleService().Delete("WHERE [KEY] =@0", areadId);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
            }
        }

        /// <summary>
        /// 拷贝区域配置
        /// </summary>
        /// <param name="aread"></param>
        /// <param name="cityName"></param>
        /// <param name="cityCode"></param>
        public void CopyAreaSetttingsByAreaId(Area aread, string cityName, string cityCode)
        {
            // The source city is aread.cityId on entry. Every read below uses it before anything
            // is written, and it is only overwritten with the new code after the writes. Moving
            // that assignment earlier would make the reads return the target city's (usually
            // empty) data.
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                //复制区域
                aread.id = Guid.NewGuid();
                // Type argument 1 is passed the same way GetCarInfoByAreaId forwards its type
                // argument.
                List<Garletix.Content.Model.CarAreaSetting> caresetlist = new CarAreaSettingService().GetAreaByAreaId(aread.cityId.ToString(), 1);
                List<Garletix.Content.Model.CarPushAreaSetting> carpusrlist = new CarPushAreaSettingService().GetPushByAreaId(aread.cityId.ToString(), true);
                List<AreaPriceRule> carpricelist = new AreaPriceRuleService().GetListByCity(aread.cityId);
                List<PushAreaLeavelSetting> pushleave = new PushAreaLeavelSettingService().GetLeavelPushByAreadId(aread.cityId.ToString());
                //取得文章
                Article article = new ArticleService().GetModelByCity(aread.cityId);
                // The "new" query is used because its rows carry the worker type code in
                // carTypeId, which the worker price-rule mapper needs when the rows are saved
                // again.
                List<AreaSettings> Workerlist = new AreaSettingsService().GetAreaWorkerSettingsInfonew(aread.cityId.ToString());

                //复制配置
                foreach (Garletix.Content.Model.CarAreaSetting item in caresetlist)
                {
                    // Only the area key is rewritten; every other field of the loaded entity,
                    // including its id, is passed to AddCarAreaSetting as read.
                    item.areaId = cityCode;
                    new CarAreaSettingService().AddCarAreaSetting(item);
                }
                foreach (Garletix.Content.Model.CarPushAreaSetting item in carpusrlist)
                {
                    item.areaId = cityCode;
                    new CarPushAreaSettingService().AddCarPushAreaSetting(item);
                }
                foreach (AreaPriceRule item in carpricelist)
                {
                    // The price rule stores the city as a number, so the code string is converted
                    // with the ToInt extension.
                    item.cityId = cityCode.ToInt();
                    new AreaPriceRuleService().Add(item);
                }
                foreach (PushAreaLeavelSetting item in pushleave)
                {
                    item.areaId = cityCode;
                    new PushAreaLeavelSettingService().AddPushAreaLeavelSetting(item);
                }

                //复制维修
                foreach (var item in Workerlist)
                {
                    item.areaId = cityCode;
                }
                // SaveWorkerAreaSettings opens its own transaction, catches its own errors and
                // returns false instead of throwing. Its result is ignored here, so a failed or
                // empty worker copy does not stop the rest of the copy.
                new AreaSettingsService().SaveWorkerAreaSettings(Workerlist);
                //复制区域
                aread.name = cityName;
                //复制文章
                if (article != null)
                {
                    // The article gets a new id and a title built from the new city name plus the
                    // fixed suffix "计价规则"; its key becomes the new city code.
                    article.id = Guid.NewGuid();
                    article.title = aread.name + "计价规则";
                    article.key = cityCode;
                    new ArticleService().Insert(article);
                }
                aread.cityId = cityCode.ToInt();
                new AreaSettingsService().Insert(aread);
                //提交事务
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception)
            {
                // The transaction is rolled back and the exception is passed on to the caller.
                DbHelper.CurrentDb.AbortTransaction();
                // Unlike the delete and save methods, this one rethrows after rolling back, so
                // callers see the failure.
                throw;
            }
        }
        /// <summary>
        /// 删除指定车型的信息
        /// </summary>
        /// <param name="areadId"></param>
        public void DeleteAreaSetttingsByAreaIdAndCarTypeId(string areadId, string carTypeId)
        {
            // Removes one car type from one city. Push levels and the article are left alone; they
            // are only removed when the whole city is deleted.
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                //删除area
                new CarAreaSettingService().Delete("WHERE areaId =@0 and carTypeId=@1", areadId, carTypeId);
                //删除push
                new CarPushAreaSettingService().Delete("WHERE areaId =@0 and carTypeId=@1", areadId, carTypeId);
                //删除AreaPriceRule
                new AreaPriceRuleService().Delete("WHERE cityId =@0 and carTypeId=@1", areadId, new CarTypeDictionaryService().GetModel(Guid.Parse(carTypeId))?.code.ToString());

                DbHelper.CurrentDb.CompleteTransaction();
                //其它配置暂时不删除整个区域就会被删除
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
            }
        }
        /// <summary>
        /// 删除指定车型的维修订单信息
        /// </summary>
        /// <param name="areadId"></param>
        public void DeleteAreaSetttingsByAreaIdAndWorkerTypeId(string areadId, string carTypeId)
        {
            try
            {
                // Same steps as the car variant, but run against the worker tables, with the code
                // looked up in WorkerTypeDictionary.
                DbHelper.CurrentDb.BeginTransaction();
                //删除area
                new WorkerAreaSettingService().Delete("WHERE areaId =@0 and workerTypeId=@1", areadId, carTypeId);
                //删除push
                new WorkerPushAreaSettingService().Delete("WHERE areaId =@0 and workerTypeId=@1", areadId, carTypeId);
                //删除AreaPriceRule
                new WorkerAreaPriceRuleService().Delete("WHERE cityId =@0 and workerTypeId=@1", areadId, new WorkerTypeDictionaryService().GetModel(Guid.Parse(carTypeId))?.code.ToString());

                DbHelper.CurrentDb.CompleteTransaction();
                //其它配置暂时不删除整个区域就会被删除
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
            }
        }
        /// <summary>
        /// 更新城市配置信息
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public bool SaveAreaSettings(List<AreaSettings> models)
        {
            // A null or empty list returns false without opening a transaction.
            if (models == null || (models != null && !models.Any())) return false;
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                // For each model the three rows are inserted in a chain. The push setting is added
                // only if the area setting add returned true, and the price rule only if the push
                // add did too. A false return just skips the rest for that model, and the method
                // still reports true.
                foreach (var model in models)
                {
                    if (new CarAreaSettingService().AddCarAreaSetting(GetCarAreaSettingByAreaSettings(model)))
                    {
                        if (new CarPushAreaSettingService().AddCarPushAreaSetting(GetCarPushAreaSettingByAreaSettings(model)))
                        {
                            new AreaPriceRuleService().SaveAreaPriceRuleList(new List<AreaPriceRule>() { GetAreaPriceRuleInfoByAreaSettings(model) });
                        }
                    }
                }
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception)
            {
                // Any exception, including a null orderPrivacyTelNums reaching Replace in the push
                // mapper, rolls back every model in the list and returns false.
                DbHelper.CurrentDb.AbortTransaction();
                return false;
            }

            return true;
        }
        public bool SaveWorkerAreaSettings(List<AreaSettings> models)
        {
            if (models == null || (models != null && !models.Any())) return false;
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                foreach (var model in models)
                {
                    // The worker area add also takes model.workerPackage as a separate argument.
                    if (new WorkerAreaSettingService().AddWorkerAreaSetting(GetWorkerAreaSettingByAreaSettings(model), model.workerPackage))
                    {
                        if (new WorkerPushAreaSettingService().AddWorkerPushAreaSetting(GetWorkerPushAreaSettingByAreaSettings(model)))
                        {
                            new WorkerAreaPriceRuleService().SaveWorkerAreaPriceRuleList(new List<WorkerAreaPriceRule>() { GetWorkerAreaPriceRuleInfoByAreaSettings(model) });
                        }
                    }
                }
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception)
            {
                DbHelper.CurrentDb.AbortTransaction();
                return false;
            }

            return true;
        }

        # region 私有方法

        private AreaPriceRule GetAreaPriceRuleInfoByAreaSettings(AreaSettings model)
        {
            // carTypeId comes from the inherited price-rule field, which is the dictionary code,
            // not the guid in areaSettingsCarTypeId. Convert.ToInt64 throws on a non-numeric
            // areaId, which the callers' catch turns into a rollback.
            return new AreaPriceRule() { carTypeId =model.carTypeId, cityId = Convert.ToInt64(model.areaId), flag = model.flag, loadUnloadFreeTime = model.loadUnloadFreeTime, loadUnloadTimeOutPrice = model.loadUnloadTimeOutPrice, manpowerPrice = model.manpowerPrice, manpowerTimeOutPrice = model.manpowerTimeOutPrice, outWorkEndTime = model.outWorkEndTime, outWorkPrice = model.outWorkPrice, outWorkPriceByMin = model.outWorkPriceByMin, outWorkStartTime = model.outWorkStartTime, overStartMileagePrice = model.overStartMileagePrice, startMileage = model.startMileage, startMileagePrice = model.startMileagePrice, SysCommissionPrice1 = model.SysCommissionPrice1, SysCommissionPrice2 = model.SysCommissionPrice2, SysCommissionPrice3 = model.SysCommissionPrice3, SysCommissionFre1 = model.SysCommissionFre1, SysCommissionFre2 = model.SysCommissionFre2, SysCommissionFre3 = model.SysCommissionFre3,OrderBargain=model.OrderBargain,ManpowerPriceAsOrder=model.ManpowerPriceAsOrder };
        }
        private WorkerAreaPriceRule GetWorkerAreaPriceRuleInfoByAreaSettings(AreaSettings model)
        {
            // The worker type code is read from model.carTypeId, which only the
            // GetAreaWorkerSettingsInfonew query fills. SysCommissionFre1 to 3, OrderBargain and
            // ManpowerPriceAsOrder are not copied, so they keep their defaults on the new rule.
            return new WorkerAreaPriceRule() { workerTypeId = model.carTypeId, cityId = Convert.ToInt64(model.areaId), flag = model.flag, loadUnloadFreeTime = model.loadUnloadFreeTime, loadUnloadTimeOutPrice = model.loadUnloadTimeOutPrice, manpowerPrice = model.manpowerPrice, manpowerTimeOutPrice = model.manpowerTimeOutPrice, outWorkEndTime = model.outWorkEndTime, outWorkPrice = model.outWorkPrice, outWorkPriceByMin = model.outWorkPriceByMin, outWorkStartTime = model.outWorkStartTime, overStartMileagePrice = model.overStartMileagePrice, startMileage = model.startMileage, startMileagePrice = model.startMileagePrice, SysCommissionPrice1 = model.SysCommissionPrice1, SysCommissionPrice2 = model.SysCommissionPrice2, SysCommissionPrice3 = model.SysCommissionPrice3 };
        }
        private CarAreaSetting GetCarAreaSettingByAreaSettings(AreaSettings model)
        {
            // Reuses areaSettingsId as the row id, so a model read from the database keeps its
            // original setting id.
            return new CarAreaSetting() { areaId = model.areaId, carTypeData = model.carTypeData, carTypeId = model.areaSettingsCarTypeId, status = model.status, sortId = model.sortId, insertTime = model.insertTime, updateTime = model.updateTime, id = model.areaSettingsId, location = model.location,freeOrdersNotVip = model.freeOrdersNotVip,ordertype=model.ordertype,autoOpenCount=model.AutoOpenCount };
        }

        private WorkerAreaSetting GetWorkerAreaSettingByAreaSettings(AreaSettings model)
        {
            // Same as the car mapper, but through the worker property names. workerPackage is not
            // set here because it is passed separately to AddWorkerAreaSetting.
            return new WorkerAreaSetting() { areaId = model.areaId, WorkerTypeData = model.workerTypeData, WorkerTypeId = model.areaSettingsCarTypeId, status = model.status, sortId = model.sortId, insertTime = model.insertTime, updateTime = model.updateTime, id = model.areaSettingsId, location = model.location ,autoOpenCount=model.AutoOpenCount};
        }

        private CarPushAreaSetting GetCarPushAreaSettingByAreaSettings(AreaSettings model)
        {
            // No id is set, so the push row gets whatever default CarPushAreaSetting has. The
            // settled and info-fee values come from the AreaSettings properties the car query
            // fills.
            return new CarPushAreaSetting()
            {
                areaId = model.areaId,
                checkBondStatus = model.checkBondStatus,
                carTypeId = model.areaSettingsCarTypeId,
                carTypeData = model.carTypeData,
                insertTime = model.insertTime,
                updateTime = model.updateTime,
                status = model.status,
                pushInterval = model.pushInterval,
                startKilometres = model.pushstartKilometres,
                remorks = model.remorks,

                firstKilometers = model.firstKilometers,
                secondKilometers = model.secondKilometers,
                thridKilometers = model.thridKilometers,
                firstInterval = model.firstInterval,
                secondInterval = model.secondInterval,
                thridInterval = model.thridInterval,
                isOpenGreenChanel = model.isOpenGreenChanel,

                isPrivacyOrderTel = model.isPrivacyOrderTel,
                orderDistanceStrategy = model.orderDistanceStrategy,
                checkBondValue = model.checkBondValue,
                orderPrivacyTelNums = model.orderPrivacyTelNums.Replace("\r\n", ","),//号码以,分隔
                isMovePrivacyOrderTel = model.isMovePrivacyOrderTel,
                serviceStatus = model.serviceStatus,
                serviceValue = model.serviceValue,

                SettledValue = model.SettledValue,
                settledStatus = model.SettledStatus,
                infoFeeStatus = model.InfoFeeStatus,
                infoFeeValue = model.InfoFeeValue
            };
        }

        private WorkerPushAreaSetting GetWorkerPushAreaSettingByAreaSettings(AreaSettings model)
        {
            // Same as the car push mapper but without settled or info-fee fields. Replace throws
            // on a null orderPrivacyTelNums here too, so SaveWorkerAreaSettings returns false.
            return new WorkerPushAreaSetting()
            {
                areaId = model.areaId,
                checkBondStatus = model.checkBondStatus,
                WorkerTypeId = model.areaSettingsCarTypeId,
                WorkerTypeData = model.workerTypeData,
                insertTime = model.insertTime,
                updateTime = model.updateTime,
                status = model.status,
                pushInterval = model.pushInterval,
                startKilometres = model.pushstartKilometres,
                remorks = model.remorks,

                firstKilometers = model.firstKilometers,
                secondKilometers = model.secondKilometers,
                thridKilometers = model.thridKilometers,
                firstInterval = model.firstInterval,
                secondInterval = model.secondInterval,
                thridInterval = model.thridInterval,
                isOpenGreenChanel = model.isOpenGreenChanel,

                isPrivacyOrderTel = model.isPrivacyOrderTel,
                orderDistanceStrategy = model.orderDistanceStrategy,
                checkBondValue = model.checkBondValue,
                orderPrivacyTelNums = model.orderPrivacyTelNums.Replace("\r\n", ","),//号码以,分隔
                isMovePrivacyOrderTel = model.isMovePrivacyOrderTel,
                serviceStatus = model.serviceStatus,
                serviceValue = model.serviceValue
            };
        }

        /// <summary>
        /// 根据车型及开城编号更新车辆在该城市的状态
        /// </summary>
        /// <param name="status">更新后的状态</param>
        /// <param name="carTypeId">车型编号</param>
        /// <param name="areaId">开城编号</param>
        /// <returns></returns>
        public int UpdateCarStatusByCarId(int status, string carTypeId, string areaId)
        {
            // Updates the status of the matching car-area row directly, without a transaction and
            // without touching the push or price rows, and returns what Execute returns.
            var sql = "UPDATE CarAreaSetting set status=@0 WHERE carTypeId=@1 AND areaId=@2";
            return Garletix.Repository.DbHelper.CurrentDb.Execute(sql, status, carTypeId, areaId);
        }

        /// <summary>
        /// 根据车型及开城编号更新车辆在该城市的状态
        /// </summary>
        /// <param name="status">更新后的状态</param>
        /// <param name="carTypeId">车型编号</param>
        /// <param name="areaId">开城编号</param>
        /// <returns></returns>
        public int UpdateWorkerrStatusByWorkerId(int status, string carTypeId, string areaId)
        {
            // Worker counterpart: it filters the workerAreaSetting table on workerTypeId instead
            // of carTypeId.
            var sql = "UPDATE workerAreaSetting set status=@0 WHERE workerTypeId=@1 AND areaId=@2";
            return Garletix.Repository.DbHelper.CurrentDb.Execute(sql, status, carTypeId, areaId);
        }
        #endregion
    }

    /// <summary>
    /// Flat row that joins one area setting, its push setting and the inherited price rule. It
    /// serves both car and worker configuration: the type-specific guid sits in
    /// areaSettingsCarTypeId, and carTypeData or workerTypeData is filled according to the query
    /// that built it.
    /// </summary>
    public class AreaSettings : Garletix.Content.Model.Ext.AreaPriceRule
    {
        /// <summary>
        /// Primary key of the area-setting row, kept apart from the inherited price-rule fields and
        /// written back as the id in the area mappers.
        /// </summary>
        public Guid areaSettingsId { set; get; }

        /// <summary>
        /// Holds the car type guid for car rows and the worker type guid for worker rows, despite
        /// the name.
        /// </summary>
        public Guid areaSettingsCarTypeId { set; get; }

        public Garletix.Content.Model.CarTypeDictionary carTypeData { set; get; }

        public Garletix.Content.Model.WorkerTypeDictionary workerTypeData { set; get; }
        /// <summary>
        /// Read only by the worker queries and handed to AddWorkerAreaSetting as a separate
        /// argument.
        /// </summary>
        public string workerPackage { set; get; }
        /// <summary>
        /// String form of the city code; the price-rule mappers parse it with Convert.ToInt64.
        /// </summary>
        public string areaId { set; get; }

        public int sortId { set; get; }

        public int status { set; get; }

        public DateTime insertTime { set; get; }

        public DateTime? updateTime { set; get; }
        /// <summary>
        /// 查看手机号状态
        /// </summary>
        public bool checkBondStatus { get; set; }

        /// <summary>
        /// 开始推送距离
        /// </summary>
        public decimal pushstartKilometres { get; set; }
        /// <summary>
        /// 推送间隔时间
        /// </summary>
        public float pushInterval { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }


        /// <summary>
        /// These three distances and the three intervals below are copied one-to-one between the
        /// push-setting columns and the push models.
        /// </summary>
        public decimal firstKilometers { get; set; }

        public decimal secondKilometers { get; set; }

        public decimal thridKilometers { get; set; }

        public decimal firstInterval { get; set; }

        public decimal secondInterval { get; set; }

        public decimal thridInterval { get; set; }

        /// <summary>
        /// 推送是否开启绿色通道
        /// </summary>
        public bool isOpenGreenChanel { get; set; }
        /// <summary>
        /// 是否开启隐私电话
        /// </summary>
        public bool isPrivacyOrderTel { get; set; }
        /// <summary>
        /// 就近策略
        /// </summary>
        public int orderDistanceStrategy { get; set; }
        /// <summary>
        /// 保证金额
        /// </summary>
        public decimal checkBondValue { get; set; }
        /// <summary>
        /// 隐私电话号码
        /// </summary>
        public string orderPrivacyTelNums { get; set; }
        /// <summary>
        /// 中心点位置
        /// </summary>
        public int location { get; set; }
        /// <summary>
        /// 推送配置列表是否显示手机号
        /// </summary>
        public bool isMovePrivacyOrderTel { get; set; }
        /// <summary>
        /// 货运服务费
        /// </summary>
        public decimal serviceValue { get; set; }
        /// <summary>
        /// 货运服务费是否显示
        /// </summary>
        public bool serviceStatus { get; set; }
        /// <summary>
        /// 现结服务费
        /// </summary>
        public decimal SettledValue { get; set; }
        /// <summary>
        /// 现结服务费是否显示
        /// </summary>
        public bool SettledStatus { get; set; }
        /// <summary>
        /// 免费接单次数
        /// </summary>
        public int freeOrdersNotVip { get; set; }
        /// <summary>
        /// 订单类型
        /// </summary>
        public int ordertype { get; set; }
        /// <summary>
        /// 信息费服务费
        /// </summary>
        public decimal InfoFeeValue { get; set; }
        /// <summary>
        /// 信息费服务费是否显示
        /// </summary>
        public bool InfoFeeStatus { get; set; }
        /// <summary>
        /// 自动开启接单抢单的次数
        /// </summary>
        public int AutoOpenCount { get; set; }

    }
}

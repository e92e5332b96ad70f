/*
 * Reads and writes AreaPriceRule rows keyed by city and car type; SaveAreaPriceRuleList upserts a
 * batch inside a transaction on DbHelper.CurrentDb, inserting rules for new city and car type
 * pairs and overwriting the stored row for pairs that already exist.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 城市车型价格规则服务类
    /// </summary>
    public class AreaPriceRuleService : ServiceBase<AreaPriceRule>
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(AreaPriceRule model)
        {
            this.Insert(model);
        }

        /// <summary>
        /// 根据城市获取车型价格
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        public List<AreaPriceRule> GetListByCity(long cityId)
        {
            // Rows come back ordered by carTypeId, so each city's car types are listed in a stable
            // order.
            string sql = "select  * from [AreaPriceRule] where cityId=@0 order by carTypeId ";
            return this.Query(sql, cityId).ToList();
        }

        /// <summary>
        /// 根据城市和车型获取价格
        /// </summary>
        /// <param name="cityId"></param>
        /// <param name="carTypeId"></param>
        /// <returns></returns>
        public AreaPriceRule GetModelByCityAndCar(long cityId, int carTypeId)
        {
            string sql = "select  * from [AreaPriceRule] where cityId=@0 and carTypeId=@1 ";
            return this.FirstOrDefault(sql, cityId, carTypeId);
        }

        /// <summary>
        /// 批量保存
        /// </summary>
        /// <param name="list"></param>
        public void SaveAreaPriceRuleList(List<AreaPriceRule> list)
        {
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                foreach (AreaPriceRule item in list)
                {
                    // Matching uses the cityId and carTypeId pair, not item.id, so any id on the
                    // incoming item is ignored when choosing between insert and update.
                    AreaPriceRule existingModel = this.FirstOrDefault("select * from [AreaPriceRule] where cityId=@0 and carTypeId=@1", item.cityId, item.carTypeId);
                    if (existingModel == null)
                    {
                        Add(item);
                    }
                    else
                    {
                        // Copying the stored id onto the incoming item makes Update overwrite that
                        // existing row with every other field taken from the item.
                        item.id = existingModel.id;
                        item.carTypeId = existingModel.carTypeId;
                        item.cityId = existingModel.cityId;
                        this.Update(item);
                    }
                }
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (System.Exception ex)
            {
                // Any failure aborts the transaction and rethrows as BybExecptionExt with the
                // original message prefixed, so callers see a single exception type.
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存失败：" + ex.Message);
            }
        }
    }
}

/*
 * Manages the link rows between car types and car features. Reads select only
 * carTypeFeatureDictionaryId, so other properties of the returned objects keep their defaults. The
 * edit method uses the pair lookup to add a link only when it is absent, and deletion removes one
 * exact car and feature pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
   public  class CarTypeFeatureService: ServiceBase<CarTypeFeature>
    {
        /* 车辆-车辆特性维相关的接口 */

        /// <summary>
        /// 根据车辆ID查询车辆特性
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<CarTypeFeature> getFeatureListByCarId(string id)
        {
            string sql = "SELECT carTypeFeatureDictionaryId FROM CarTypeFeature WHERE carTypeDictionaryId=@0";
            return this.Query<CarTypeFeature>(sql, id).ToList();
        }
        /// <summary>
        /// 根据车辆ID删除指定车辆特性
        /// </summary>
        /// <param name="carId"></param>
        /// <param name="carFeatureId"></param>
        /// <returns></returns>
        public int deleteCarFeatureById(Guid carId, Guid carFeatureId)
        {
            string sql = @"DELETE FROM CarTypeFeature WHERE carTypeDictionaryId=@0 AND carTypeFeatureDictionaryId=@1";
            // Matching both ids removes only that one link. The result is whatever Execute
            // returns.
            return this.Execute(sql, carId, carFeatureId);
        }
        /// <summary>
        /// 根据车辆Id和车辆特性Id查询
        /// </summary>
        /// <param name="carTypeDictionaryId"></param>
        /// <param name="carTypeFeatureDictionaryId"></param>
        /// <returns></returns>
        public List<CarTypeFeature> getFeatureListByCarIdAndCarTypeFeatureId(Guid carTypeDictionaryId, Guid carTypeFeatureDictionaryId)
        {
            string sql = "SELECT carTypeFeatureDictionaryId FROM CarTypeFeature WHERE carTypeDictionaryId=@0  AND carTypeFeatureDictionaryId=@1";
            return this.Query<CarTypeFeature>(sql, carTypeDictionaryId, carTypeFeatureDictionaryId).ToList();
        }

        /// <summary>
        /// 编辑车辆特性
        /// </summary>
        /// <returns></returns>
        public void UpdateCarTypeFeature(CarTypeFeature model)
        {
            // Counts existing rows for the same car and feature pair. Any match means the link
            // already exists, so nothing is written and existing rows are never changed here.
            int i = this.getFeatureListByCarIdAndCarTypeFeatureId(model.carTypeDictionaryId, model.carTypeFeatureDictionaryId).Count;
            if (i == 0)
            {
                this.Save(model);
            }

        }


    }
}

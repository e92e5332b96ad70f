/*
 * Manages the link rows between car types and packages. Queries return only the packageId column,
 * and deletion targets one car and package pair. The update method saves a link only when that
 * pair is not already stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public  class CarTypePackageService: ServiceBase<CarTypePackage>
    {
        /* 车辆-套餐包相关的接口 */

        /**
        * 根据车辆ID查询套餐包
        * @param id
        * @return
        */
        public List<CarTypePackage> getPackageListByCarId(string id)
        {
            string sql = "SELECT packageId FROM CarTypePackage WHERE carTypeDictionaryId=@0";
            return this.Query<CarTypePackage>(sql, id).ToList();
        }

        /**
         * 根据车辆ID删除指定套餐包
         * @param carId
         * @param packageId
         * @return
         */
        public int deleteCarPackageDictionaryById(Guid carId, Guid packageId)
        {
            string sql = @"DELETE FROM CarTypePackage WHERE carTypeDictionaryId=@0 AND packageId=@1";
            return this.Execute(sql, carId, packageId);
        }
        /***
         * 根据车型查询一条套餐包
         * @param id
         * @return
         */
        public  CarTypePackage getPackageModelByCarId(Guid id)
        {
            string sql = "SELECT packageId FROM CarTypePackage WHERE carTypeDictionaryId=@0";
            // There is no ORDER BY, so when a car has several links the database decides which
            // package comes back. A null result means the car has none.
            return this.FirstOrDefault(sql, id);
        }
        /**
         * 根据车辆Id和套餐包Id查询
         * @param carTypeDictionaryId
         * @param packageId
         * @return
         */
        public List<CarTypePackage> getPackageListByCarIdAndPackageId(Guid carTypeDictionaryId, Guid packageId)
        {
            string sql = "SELECT packageId FROM CarTypePackage WHERE carTypeDictionaryId=@0 AND packageId=@1";
            // The update method uses this as an existence check, so only the number of matches
            // matters.
            return this.Query<CarTypePackage>(sql, carTypeDictionaryId, packageId).ToList();
        }

        /**
         * 编辑车辆套餐包，不存在时才保存
         * @param model
         * @return
         */
        public void updateCarPackageDictionary(CarTypePackage model)
        {
            // Zero matches means the pair is new, so it is saved. A pair already present is left
            // as it is, which keeps each car and package link unique through this path.
            int i = this.getPackageListByCarIdAndPackageId(model.carTypeDictionaryId, model.packageId).Count;
            if (i == 0)
            {
                this.Save(model);
            }

        }
    }
}

/*
 * Keeps a log of driver vehicle change requests: AddVehicleChangeRecord stores each request as a
 * new row awaiting review, and GetIsAddVehicleChangeRecord returns the newest row for a driver.
 */
using System;
using Garletix.Content.Model;
using Garletix.Repository;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 司机车辆信息修改记录服务类
    /// </summary>
    public class DriverVehicleChangeRecordService : ServiceBase<DriverVehicleChangeRecord>
    {
        /// <summary>
        /// 获取司机最近一条车辆修改记录
        /// </summary>
        /// <param name="driverId">司机Id</param>
        /// <returns></returns>
        public DriverVehicleChangeRecord GetIsAddVehicleChangeRecord(Guid driverId)
        {
            // Taking top 1 ordered by insertTime descending picks the latest request; a driver
            // with no requests yields null.
            return FirstOrDefault("select top 1 * from [DriverVehicleChangeRecord] where driverId=@0 order by insertTime desc", driverId);
        }

        /// <summary>
        /// 添加一条待审核的车辆修改记录
        /// </summary>
        /// <param name="driverId">司机Id</param>
        /// <param name="carType">车型</param>
        /// <param name="carNo">车牌号</param>
        /// <param name="imgXingShiPic">行驶证照片</param>
        /// <param name="imgDegreeAnglePic">车辆45度照片</param>
        public void AddVehicleChangeRecord(Guid driverId, int carType, string carNo, string imgXingShiPic, string imgDegreeAnglePic)
        {
            // Every new record starts in the Checking status, with insertTime taken from the local
            // clock and remorks set to an empty string rather than null.
            Insert(new DriverVehicleChangeRecord
            {
                driverId = driverId,
                carType = carType,
                carNo = carNo,
                imgXingShiPic = imgXingShiPic,
                imgDegreeAnglePic = imgDegreeAnglePic,
                vechileChangeStatus = (int)VechileChangeStatus.Checking,
                insertTime = DateTime.Now,
                remorks = string.Empty
            });
        }
    }
}

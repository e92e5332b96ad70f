/*
 * Maps one row of the DriverVehicleChangeRecord table: a driver's car type, plate number and two
 * picture references, plus a change status and insert time.
 */
using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    // 司机车辆信息修改记录表
    [Serializable, TableName("DriverVehicleChangeRecord"), PrimaryKey("Id")]
    public class DriverVehicleChangeRecord
    {
        public Guid id { get; set; }

        public Guid driverId { get; set; }

        public int carType { get; set; }

        public string carNo { get; set; }

        public string imgXingShiPic { get; set; }

        public string imgDegreeAnglePic { get; set; }

        public int vechileChangeStatus { get; set; }

        /// <summary>
        /// Non-nullable, so a record never given a time holds DateTime.MinValue.
        /// </summary>
        public DateTime insertTime { get; set; }

        public string remorks { get; set; }
    }
}

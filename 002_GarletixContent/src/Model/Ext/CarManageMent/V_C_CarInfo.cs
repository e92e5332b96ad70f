/*
 * Flat read model mapped to V_C_CarInfo, combining car fields with type, brand and
 * registration-date fields whose names match C_CarType, C_CarBrand and C_CarDateDetail.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("V_C_CarInfo")]
    [PrimaryKeyAttribute("CarInfo_id")]
    public class V_C_CarInfo
    {
        /// <summary>
        /// Named CarInfo_id instead of id, and the PrimaryKey attribute uses that name.
        /// </summary>
        public Guid CarInfo_id { get; set; }
        public string driverName { get; set; }
        public string carCode { get; set; }
        public string tel { get; set; }
        public string idCardNum { get; set; }
        public string originCity { get; set; }
        public string city { get; set; }
        /// <summary>
        /// Raw Guid keys, kept next to the type and brand names and codes further down.
        /// </summary>
        public Guid carType { get; set; }
        public Guid carBrand { get; set; }
        public Guid carInsurance { get; set; }
        public string carEngineNo { get; set; }
        public string carUniqCode { get; set; }
        public string plateNo { get; set; }
        /// <summary>
        /// Remarks from the car, type and brand are kept apart by prefix: CarInfo_remorks,
        /// CarType_remorks and CarBrand_remorks.
        /// </summary>
        public string CarInfo_remorks { get; set; }
        public int status { get; set; }
        public DateTime createTime { get; set; }
        /// <summary>
        /// Nullable as C_CarInfo.updateTime is, so a car never modified reads null.
        /// </summary>
        public DateTime? updateTime { get; set; }
        public string typeName { get; set; }
        public int typeCode { get; set; }
        public string CarType_remorks { get; set; }
        public string chineseName { get; set; }
        public string englishName { get; set; }
        public string modelCode { get; set; }
        public string nickName { get; set; }
        public string CarBrand_remorks { get; set; }
        /// <summary>
        /// These four dates are non-nullable DateTime here, while C_CarDateDetail declares them as
        /// DateTime?.
        /// </summary>
        public DateTime carPlateRegisterDate { get; set; }
        public DateTime carDengPingDate { get; set; }
        public DateTime carShangYeXianDate { get; set; }
        public DateTime carQiangZhiXianDate { get; set; }
    }
}

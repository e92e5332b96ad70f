/*
 * Flat read model mapped to V_C_CarCostsDetailInfo, combining car fields with type, brand and cost
 * fields whose names match C_CarInfo, C_CarType, C_CarBrand and C_CarCostsDetails. Type and brand
 * appear as their names and codes, not as the Guid keys that C_CarInfo holds.
 */
using System;
using Garletix.Repository;
// ReSharper disable All

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("V_C_CarCostsDetailInfo")]
    [PrimaryKeyAttribute("id")]
    public class V_C_CarCostsDetailInfo
    {
        /// <summary>
        /// The PrimaryKey attribute names this column; the cost row's own key appears separately as
        /// C_CarCostsDetails_id.
        /// </summary>
        public Guid id { get; set; }
        public string driverName { get; set; }
        public string carCode { get; set; }
        public string tel { get; set; }
        public string idCardNum { get; set; }
        public string originCity { get; set; }
        public string city { get; set; }
        public Guid carInsurance { get; set; }
        public string carEngineNo { get; set; }
        public string carUniqCode { get; set; }
        public string plateNo { get; set; }
        /// <summary>
        /// Only the car's remark is exposed, under the C_CarInfo_ prefix; type and brand remarks do
        /// not appear.
        /// </summary>
        public string C_CarInfo_remorks { get; set; }
        public int status { get; set; }
        public DateTime C_CarInfo_createTime { get; set; }
        /// <summary>
        /// Nullable like C_CarInfo.updateTime.
        /// </summary>
        public DateTime? C_CarInfo_updateTime { get; set; }
        public string typeName { get; set; }
        public int typeCode { get; set; }
        public string chineseName { get; set; }
        public string englishName { get; set; }
        public string modelCode { get; set; }
        public string nickName { get; set; }
        public Guid C_CarCostsDetails_id { get; set; }
        public decimal servicesAmount { get; set; }
        public decimal businessInsuranceAmount { get; set; }
        public decimal compulsoryInsuranceAmount { get; set; }
        public decimal trafficOneSeasonAmount { get; set; }
        public decimal trafficTwoSeasonAmount { get; set; }
        public decimal trafficThreeSeasonAmount { get; set; }
        public decimal trafficFourSeasonAmount { get; set; }
        public decimal discountAmunt { get; set; }
        public decimal arrearageAmount { get; set; }
        /// <summary>
        /// Read as stored; nothing here sums the service, insurance, seasonal, discount or arrears
        /// amounts.
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// Has no counterpart among the fields of C_CarInsuranceRecord or the other entity classes.
        /// </summary>
        public int CarInsuranceRecordCount { get; set; }
    }
}

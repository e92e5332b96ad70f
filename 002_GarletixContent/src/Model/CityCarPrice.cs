/*
 * Serializable row of per-city car charges for the CityCarPrice table, made only of get/set
 * properties with no checks.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("CityCarPrice")]
    [PrimaryKey("Id")]
    public class CityCarPrice
    {
        /// <summary>
        /// Written as System.Guid, which is the same type as Guid.
        /// </summary>
        public System.Guid id { get; set; }

        public string areas { get; set; }
        /// <summary>
        /// carCode is an int kept beside the text carType, and nothing here keeps the two
        /// consistent.
        /// </summary>
        public string carType { get; set; }
        public int carCode { get; set; }
        public decimal driverHelpFee { get; set; }
        public decimal driverMoveFee { get; set; }

        /// <summary>
        /// Every charge is decimal, so an unset one reads as 0.
        /// </summary>
        public decimal stopPrice { get; set; }
        public decimal over50 { get; set; }

        public decimal dryRunFee { get; set; }

        public decimal carryFee { get; set; }

        public decimal overtimeFee { get; set; }

        public decimal floorPrice { get; set; }

        public string remark { get; set; }

        public DateTime createTime { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        public CityCarPrice()
        {


        }
    }
}

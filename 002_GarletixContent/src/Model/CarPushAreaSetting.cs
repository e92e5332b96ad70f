/*
 * Serializable record for the CarPushAreaSetting table holding push settings per area id and car
 * type Guid: a start distance and interval, three distance and interval tiers, and paired bool
 * switches with decimal values for bond, service, settled and info-fee checks. Two Ignore-tagged
 * properties, carCode and carTypeData, sit beside carTypeId to carry car type details next to the
 * stored Guid.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("CarPushAreaSetting")]
    [PrimaryKey("Id")]
    public class CarPushAreaSetting
    {
        public Guid id { get; set; }
        public Guid carTypeId { get; set; }
        [Ignore]
        public int carCode { get; set; }
        [Ignore]
        public CarTypeDictionary carTypeData { get; set; }
        public decimal startKilometres { get; set; }
        /// <summary>
        /// A float, while the three tier intervals below are decimal, so moving a value between
        /// them needs an explicit cast.
        /// </summary>
        public float pushInterval { get; set; }
        public bool checkBondStatus { get; set; }
        public int status { get; set; }
        public string areaId { get; set; }
        public DateTime insertTime { get; set; }
        public DateTime? updateTime { get; set; }
        public string remorks { get; set; }
        public decimal firstKilometers { get; set; }
        public decimal secondKilometers { get; set; }
        public decimal thridKilometers { get; set; }
        public decimal firstInterval { get; set; }
        public decimal secondInterval { get; set; }
        public decimal thridInterval { get; set; }
        public bool isOpenGreenChanel { get; set; }
        public bool isPrivacyOrderTel { get; set; }
        public int orderDistanceStrategy { get; set; }
        public decimal checkBondValue { get; set; }
        public string orderPrivacyTelNums { get; set; }
        public bool isMovePrivacyOrderTel { get; set; }
        public bool serviceStatus { get; set; }
        public decimal serviceValue { get; set; }
        public bool settledStatus { get; set; }
        public decimal SettledValue { get; set; }
        public bool infoFeeStatus { get; set; }
        public decimal infoFeeValue { get; set; }
    }
}

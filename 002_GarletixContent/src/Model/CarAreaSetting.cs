/*
 * Serializable record for the CarAreaSetting table linking a car type, by carTypeId, to an area id
 * string, with sort order, status, location, order type and count settings.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("CarAreaSetting")]
    [PrimaryKey("Id")]
    public class CarAreaSetting
    {
        public Guid id { get; set; }
        public Guid carTypeId { get; set; }
        /// <summary>
        /// Holds a whole CarTypeDictionary object beside the carTypeId Guid, and is tagged Ignore
        /// unlike the other properties.
        /// </summary>
        [Ignore]
        public CarTypeDictionary carTypeData { get; set; }
        public string areaId { get; set; }
        public int sortId { get; set; }
        public int status { get; set; }
        public DateTime insertTime { get; set; }
        public DateTime? updateTime { get; set; }
        public int location { get; set; }
        public int ordertype { get; set; }
        public int freeOrdersNotVip { get; set; }
        public int autoOpenCount { get; set; }
    }
}

/*
 * Serializable record for the DriverOrderAwardSetting table giving an award amount for a
 * finished-order count, set per area id string, car type Guid and leavelCode string, with an
 * activation status and a creation time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverOrderAwardSetting")]
    [PrimaryKey("Id")]
    public class DriverOrderAwardSetting
    {
        public Guid id { get; set; }
        public string areaId { get; set; }
        public Guid carTypeId { get; set; }
        public int finishedOrderCount { get; set; }
        public decimal awardAmount { get; set; }
        public string leavelCode { get; set; }
        /// <summary>
        /// 0不激活/1激活
        /// </summary>
        public int status { get; set; }
        public string remorks { get; set; }
        public DateTime createTime { get; set; }
    }
}

/*
 * Serializable record for the DriverValidateHistoryRecord table, one row per check of a driver
 * against a DriverValidateSetting. Each row keeps the status and its message, the resource and
 * validate picture Guids, and the insert time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverValidateHistoryRecord")]
    [PrimaryKey("id")]
    public class DriverValidateHistoryRecord
    {
        public Guid id { get; set; }
        public Guid driverValidateSettingId { get; set; }
        public Guid driverId { get; set; }
        public int status { get; set; }
        public string statusMsg { get; set; }
        public Guid resourcesPictureId { get; set; }
        public Guid validatePictureId { get; set; }
        public DateTime insertTime { get; set; }
        public string remorks { get; set; }
    }
}

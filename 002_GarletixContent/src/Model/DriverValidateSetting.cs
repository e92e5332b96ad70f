/*
 * Serializable record for the DriverValidateSetting table describing one driver validation round:
 * three resource picture Guids, an area id, a window from startValidateTime to endValidateTime,
 * notes and a status.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverValidateSetting")]
    [PrimaryKey("id")]
    public class DriverValidateSetting
    {
        public Guid id { get; set; }
        public Guid resourcesPictureId { get; set; }
        public Guid resourcesPictureId2 { get; set; }
        public Guid resourcesPictureId3 { get; set; }
        public int status { get; set; }
        public string areaId { get; set; }
        /// <summary>
        /// Held as a string here, while the other settings in this model store carTypeId as a Guid.
        /// </summary>
        public string carTypeId { get; set; }
        public string systemNote { get; set; }
        public string notifly { get; set; }
        public DateTime startValidateTime { get; set; }
        public DateTime endValidateTime { get; set; }
        public DateTime createTime { get; set; }
        public DateTime? updateTime { get; set; }
        public string remorks { get; set; }
    }
}

/*
 * Serializable record for the NoPushUserRecordLog table logging an order number and a user Guid
 * with an update time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("NoPushUserRecordLog")]
    [PrimaryKey("Id")]
    public class NoPushUserRecordLog
    {
        public Guid id { get; set; }
        public string orderNo { get; set; }
        public Guid userId { get; set; }
        public string remorks { get; set; }
        public DateTime updateTime { get; set; }
    }
}

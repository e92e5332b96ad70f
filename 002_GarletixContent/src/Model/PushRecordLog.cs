/*
 * Serializable record for the PushRecordLog table keeping, per order number, an int pushLeavel and
 * a push total count with an update time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("PushRecordLog")]
    [PrimaryKey("Id")]
    public class PushRecordLog
    {
        public Guid id { get; set; }
        public string orderNo { get; set; }
        public int pushLeavel { get; set; }
        public int pushTotalCount { get; set; }
        public string remorks { get; set; }
        public DateTime updateTime { get; set; }
    }
}

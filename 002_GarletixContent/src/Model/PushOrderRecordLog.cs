/*
 * Serializable record for the PushOrderRecordLog table logging one push of an order. It holds the
 * user ids as one string, a target count, two int range values, a decimal distance and a creation
 * time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单推送记录
    /// </summary>
    [Serializable]
    [TableName("PushOrderRecordLog")]
    [PrimaryKey("Id")]
    public class PushOrderRecordLog
    {
        public Guid id { get; set; }
        public string orderNo { get; set; }
        public string userIds { get; set; }
        public int targetCount { get; set; }
        public int range { get; set; }
        public int totalrange { get; set; }
        public decimal distance { get; set; }
        public string remorks { get; set; }
        public string remorks2 { get; set; }
        public DateTime createTime { get; set; }
    }
}

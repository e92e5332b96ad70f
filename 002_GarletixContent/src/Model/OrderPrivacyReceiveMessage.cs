/*
 * Serializable record for the OrderPrivacyReceiveMessage table storing one received call: call id,
 * pool key, call type and time, and order number. It also holds an optional
 * OrderPrivacyAlidyContext Guid.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("OrderPrivacyReceiveMessage")]
    [PrimaryKey("Id")]
    public class OrderPrivacyReceiveMessage
    {
        public Guid id { get; set; }
        public string callId { get; set; }
        public string poolKey { get; set; }
        public string callType { get; set; }
        public DateTime callTime { get; set; }
        public string orderNo { get; set; }
        public Guid? privacyAlidyContext_id { get; set; }
        public DateTime createTime { get; set; }
        public string remorks { get; set; }
    }
}

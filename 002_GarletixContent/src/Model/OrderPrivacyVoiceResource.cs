/*
 * Serializable record for the OrderPrivacyVoiceResource table holding a download URL, request id
 * and result code for one received message, an isDownload flag with saveUrl, and a timeout time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("OrderPrivacyVoiceResource")]
    [PrimaryKey("Id")]
    public class OrderPrivacyVoiceResource
    {
        public Guid id { get; set; }
        public Guid? privacyReceiveMessage_id { get; set; }
        public string downloadUrl { get; set; }
        public string requestId { get; set; }
        public string resultCode { get; set; }
        public DateTime createTime { get; set; }
        public DateTime timeout { get; set; }
        public bool isDownload { get; set; }
        public string saveUrl { get; set; }
        public string remorks { get; set; }
        /// <summary>
        /// Tagged Ignore like callCallTime below, and callCallTime is a string, not a DateTime.
        /// </summary>
        [Ignore]
        public string callType { get; set; }
        [Ignore]
        public string callCallTime { get; set; }
    }
}

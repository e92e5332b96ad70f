/*
 * Serializable record for the OrderPrivacyAlidyContext table keeping the request id, subsId,
 * secretNo and result code strings of one request.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("OrderPrivacyAlidyContext")]
    [PrimaryKey("Id")]
    public class OrderPrivacyAlidyContext
    {
        public Guid id { get; set; }
        public string requestId { get; set; }
        public string subsId { get; set; }
        public string secretNo { get; set; }
        public string resultCode { get; set; }
    }
}

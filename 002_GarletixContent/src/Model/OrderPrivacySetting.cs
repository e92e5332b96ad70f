/*
 * Serializable record for the OrderPrivacySetting table binding, per order number, the shipper tel
 * and driver tel to a bindTel. Each row has a required privacyAlidyContext_id Guid, a status code,
 * an insert time and a timeout time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("OrderPrivacySetting")]
    [PrimaryKey("Id")]
    public class OrderPrivacySetting
    {
        public Guid id { get; set; }
        public string orderNo { get; set; }
        public string shipperTel { get; set; }
        public string driverTel { get; set; }
        public string bindTel { get; set; }
        public Guid privacyAlidyContext_id { get; set; }
        /// <summary>
        /// 1正常使用/2取消使用
        /// </summary>
        public int status { get; set; }
        public DateTime insertTime { get; set; }
        public DateTime timeout { get; set; }
        public DateTime? updateTime { get; set; }
        public string remorks { get; set; }
    }
}

/*
 * Serializable record for the OrderPrivacyPoolSetting table describing one pool telephone number:
 * its type, area, pool key and an optional pay time. Status is a string here, not an int.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("OrderPrivacyPoolSetting")]
    [PrimaryKey("Id")]
    public class OrderPrivacyPoolSetting
    {
        public Guid id { get; set; }
        public string telNum { get; set; }
        public int telType { get; set; }
        public string area { get; set; }
        public string poolKey { get; set; }
        /// <summary>
        /// 1为空闲2为正在使用
        /// </summary>
        public string status { get; set; }
        public DateTime? payTime { get; set; }
        public string remorks { get; set; }
    }
}

/*
 * Serializable record for the PreSendDiscountRecord table logging a discount Guid given to a user
 * Guid. It records the operator as a string, a reason, a status code, and insert and optional
 * update times.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("PreSendDiscountRecord")]
    [PrimaryKey("Id")]
    public class PreSendDiscountRecord
    {
        public Guid id { get; set; }
        public Guid userId { get; set; }
        public string operatorUser { get; set; }
        public DateTime insertTime { get; set; }
        public DateTime? updateTime { get; set; }
        public Guid discountId { get; set; }
        public string reason { get; set; }
        /// <summary>
        /// 0正常使用/1取消使用
        /// </summary>
        public int status { get; set; }
        public string remorks { get; set; }
    }
}

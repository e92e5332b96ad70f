using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 企业充值 记录表
    /// </summary>
    [Serializable, TableName("EnterpriseRechargeRecord"), PrimaryKey("Id")]
    public class EnterpriseRechargeRecord
    {
        /// <summary>
        /// id
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 企业
        /// </summary>
        public Guid enterpriseId { get; set; }

        /// <summary>
        /// 充值或退回费用
        /// </summary>
        public decimal amount { get; set; }


        /// <summary>
        /// Per the amount comment, a row can be a top-up or a refund. giveAmount is held apart from
        /// amount.
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// A code whose values are not defined in this type.
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal giveAmount { get; set; }

        /// <summary>
        /// Stored as text, not as a user Guid.
        /// </summary>
        public string operatorUser { get; set; }
    }
}

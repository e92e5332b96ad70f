using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 帮助优惠券记录表
    /// </summary>
    [Serializable]
    [TableName("HelpDiscountLog")]
    [PrimaryKey("Id")]
    public class HelpDiscountLog
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 关联订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 优惠券编号
        /// </summary>
        public Guid discountId { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 帮助用户编号
        /// </summary>
        public Guid helpUserId { get; set; }

        /// <summary>
        /// 优惠券金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 领取时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}

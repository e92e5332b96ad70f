/*
 * Serializable row for the PartnerOrderInviter table that records an order's paid amount, area,
 * inviter name and type, together with two upstream ids and the bonus split between them.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 好友邀请订单记录表
    /// </summary>
    [Serializable]
    [TableName("PartnerOrderInviter")]
    [PrimaryKey("Id")]
    public class PartnerOrderInviter
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal payAmount { get; set; }

        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 发货地点
        /// </summary>
        public string areaName { get; set; }
        /// <summary>
        /// 邀请人
        /// </summary>
        public string partnerName { get; set; }

        public int OrderTypes { get; set; }

        /// <summary>
        /// ParentId and GrandpaId are non-nullable Guids, so a missing link reads as Guid.Empty
        /// rather than null.
        /// </summary>
        public Guid ParentId { get; set; }

        public Guid GrandpaId { get; set; }

        /// <summary>
        /// SumBonus, parentBonus and grandpaBonus are stored independently, and nothing here checks
        /// that the two parts add up to the sum.
        /// </summary>
        public decimal SumBonus { get; set; }

        public decimal parentBonus { get; set; }

        public decimal grandpaBonus { get; set; }
        
        /// <summary>
        /// partnerId is a Guid kept separately from the text partnerName.
        /// </summary>
        public Guid partnerId { get; set; }
    }
}

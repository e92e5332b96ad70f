using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// VIP ledger row; type says buy, gift, spend or refund on cancel, and status follows the
    /// payment state, including negative values.
    /// </summary>
    [TableName("UserVIPAccountLog")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserVIPAccountLog
    {
        /// <summary>
        /// Primary key of the VIP ledger row.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 推广订单号
        /// </summary>
        public string orderTradeNo { get; set; }

        /// <summary>
        /// 会员服务组合设置关联ID
        /// UserServiceGroupSettingCorrelation.Id
        /// </summary>
        public Guid userVIPSettingCorrelationId { get; set; }

        /// <summary>
        /// 类型:1.购买;2.赠送;3.消费;4.取消订单返还
        /// </summary>
        public int type { get; set; }


        /// <summary>
        /// 购买会员的ID/推荐给其他用户购买会员的用户ID
        /// </summary>
        public Guid userId { get; set; }


        /// <summary> 0.预下单 1.支付完成,未过期(已经支付成功)2.取消订单(未支付时的误操作过期) -1.放弃支付(支付中途过期) -2.退款
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 会员开通城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 支付方式 1微信 2支付宝 3免费赠送，4线下赠送 5组合会员
        /// </summary>
        public int payType { get; set; }
    }
}

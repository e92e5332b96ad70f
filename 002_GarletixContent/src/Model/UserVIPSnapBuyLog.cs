using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 货主购买VIP包年记录表
    /// </summary>
    [Serializable]
    [TableName("UserVIPSnapBuyLog")]
    [PrimaryKey("Id")]
    public class UserVIPSnapBuyLog
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 实际支付金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 交易单号
        /// </summary>
        public string orderTradeNo { get; set; }

        /// <summary>
        /// 配套规则编号
        /// </summary>
        public Guid userVIPSettingCorrelationId { get; set; }

        /// <summary>
        /// 服务时长（天）
        /// </summary>
        public int serviceDays { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 服务状态（0、未开始;1.服务中;2.服务完成）
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 服务城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 支付方式（0、未支付;1.微信支付）
        /// </summary>
        public int payType { get; set; }

        /// <summary>
        /// 订单类型（0、VIP服务）
        /// </summary>
        public int orderTypes { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 联系费用（百事币）流水
    /// </summary>
    [TableName("WorkerTelAccountLog")]
    [Serializable]
    [PrimaryKey("Id")]
    public class WorkerTelAccountLog
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 交易单号
        /// </summary>
        public string orderTradeNo { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int payType { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 会员组配置ID
        /// </summary>
        public Guid GroupSettingId { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 提现记录表
    /// </summary>
    [Serializable]
    [TableName("PartnerWithdrawInviter")]
    [PrimaryKey("Id")]
    public class PartnerWithdrawInviter
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 加盟商
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 提现金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 提现银行
        /// </summary>
        public string bankName { get; set; }

        /// <summary>
        /// 银行账号
        /// </summary>
        public string bankNo { get; set; }

        /// <summary>
        /// 开户人姓名
        /// </summary>
        public string bankUser { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 到账时间
        /// </summary>
        public DateTime? dealTime { get; set; }

        /// <summary>
        /// 申请状态（0、等待处理;1.已处理）
        /// </summary>
        public int applyStatus { get; set; }

        /// <summary>
        /// 处理状态（0、未处理;1.处理中;2.处理完成）
        /// </summary>
        public int dealStatus { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 当前总余额
        /// </summary>
        public decimal totalBalance { get; set; }

        /// <summary>
        /// 在途资金
        /// </summary>
        public decimal onAmount { get; set; }

        /// <summary>
        /// 已用资金
        /// </summary>
        public decimal offAmount { get; set; }


        /// <summary>
        /// 支付返回信息
        /// </summary>
        public string outTransNo { get; set; }
    }
}

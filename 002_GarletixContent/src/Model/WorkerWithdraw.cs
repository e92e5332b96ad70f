using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Records one driver's withdrawal request. It carries two separate int states: applyStatus for
    /// review and dealStatus for payout.
    /// </summary>
    [Serializable, TableName("WorkerWithdraw"), PrimaryKey("Id")]
    public class WorkerWithdraw
    {
        /// <summary>
        /// 编号
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 司机id
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 提现金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 银行名称
        /// </summary>
        public string bankName { get; set; }

        /// <summary>
        /// 银行卡号
        /// </summary>
        public string bankNo { get; set; }

        /// <summary>
        /// 开户名
        /// </summary>
        public string bankUser { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 处理时间
        /// </summary>
        public DateTime? dealTime { get; set; }

        /// <summary>
        /// 申请状态1—提交申请，2—同意审核，3—审核拒绝
        /// </summary>
        public int applyStatus { get; set; }

        /// <summary>
        /// 处理状态1—待处理，2—处理中，3—处理完成，4--处理失败
        /// </summary>
        public int dealStatus { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 账户总余额
        /// </summary>
        public decimal totalBalance { get; set; }


        /// <summary>
        /// 线上经济人订单收入
        /// </summary>
        public decimal onAmount { get; set; }

        /// <summary>
        /// 线下同行城际订单收入
        /// </summary>
        public decimal offAmount { get; set; }

        /// <summary>
        /// 内部转账编号
        /// </summary>
        public string outTransNo { get; set; }
    }
}

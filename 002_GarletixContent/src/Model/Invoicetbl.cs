using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 发票表
    /// </summary>
    [Serializable]
    [TableName("Invoicetbl")]
    [PrimaryKey("Id")]
    public class Invoicetbl
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 发票抬头
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 发票类型（0、普通发票;1.专用发票）
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// 添加人
        /// </summary>
        public Guid userId { get; set; }
        /// <summary>
        /// 添加人名称
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 用户电话
        /// </summary>
        public string userTel { get; set; }
        /// <summary>
        /// 用户地址
        /// </summary>
        public string userAddress { get; set; }
        /// <summary>
        /// 发票状态（0、未受理;1.已开票）
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime? dealTime { get; set; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string taxCode { get; set; }
        /// <summary>
        /// 发票种类（0、普通发票;1.增值税发票）
        /// </summary>
        public int category { get; set; }
        /// <summary>
        /// 发票内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// 经手人
        /// </summary>
        public string operatorUser { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string companyUser { get; set; }
        /// <summary>
        /// 开户银行
        /// </summary>
        public string companyBank { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string companyTel { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string companyAddress { get; set; }

        /// <summary>
        /// Holds the invoice image reference as text. It has no summary like the other fields, and
        /// nothing here limits its form.
        /// </summary>
        public string InvoicePic { get; set; }

    }
}

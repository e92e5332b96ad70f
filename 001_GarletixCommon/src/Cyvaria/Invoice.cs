namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 发票
    /// </summary>
    public class Invoice
    {
        /// <summary>
        /// 公司名
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 企业执照号
        /// </summary>
        public string LicenseNumber { get; set; }

        /// <summary>
        /// 公司地址
        /// </summary>
        public string CompanyAddress { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 开户行名称
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// 银行卡号
        /// </summary>
        public string BankNumber { get; set; }

        /// <summary>
        /// 开票邮箱地址
        /// </summary>
        public string MailAddress { get; set; }
    }
}

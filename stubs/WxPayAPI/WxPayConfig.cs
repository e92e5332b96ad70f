// Stands in for the WeChat Pay SDK's merchant settings (WxPayAPI.WxPayConfig): one merchant account per
// instance, filled by the caller.
namespace WxPayAPI
{
    public class WxPayConfig
    {
        public string AppId { get; set; }
        public string MchId { get; set; }
        public string Key { get; set; }
        public string NotifyUrl { get; set; }
        public string Spbill_Create_IP { get; set; }
        /// <summary>Merchant certificate file, for calls that move money back out (refund, transfer).</summary>
        public string CertPath { get; set; }
    }
}

namespace Garletix.Common.BaiduMiniProgram
{
    /// <summary>
    /// Values are compile-time constants, so any change needs a rebuild of every assembly that
    /// references them. Private_KEY signs outgoing requests; Public_KEY checks the platform's
    /// callbacks.
    /// </summary>
    public class BaiduMiniProgramPayConfig
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public const string APP_ID = "YOUR_APP_ID";

        /// <summary>
        /// 应用key
        /// </summary>
        public const string APP_KEY = "YOUR_APP_KEY";

        /// <summary>
        /// 应用密钥
        /// </summary>
        public const string APP_SECRET = "YOUR_APP_SECRET";

        /// <summary>
        /// 百度收银台售卖商品 ID
        /// </summary>
        public const string DEAL_ID = "YOUR_DEAL_ID";

        /// <summary>
        /// 平台 RSA 公钥，可直接复制填写。
        /// </summary>
        public const string Public_KEY = "YOUR_PLATFORM_RSA_PUBLIC_KEY";

        /// <summary>
        /// 商户 RSA 密钥，请直接复制填写。
        /// </summary>
        public const string Private_KEY = "YOUR_MERCHANT_RSA_PRIVATE_KEY";
    }
}

namespace Garletix.Common.Sms.MWSms
{
    /// <summary>
    /// 单条短信
    /// </summary>
    public class Message
    {
        /// <summary>
        /// 手机号码
        /// </summary>
        public string mobile = string.Empty;
        /// <summary>
        /// 短信内容
        /// </summary>
        public string content = string.Empty;
    }
}

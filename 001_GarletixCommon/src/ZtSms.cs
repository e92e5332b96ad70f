namespace Garletix.Common
{
    /// <summary>
    /// 短信群发。短信通道在此不可达：短信写入发件箱的 sms 文件
    /// </summary>
    public static class ZtSms
    {
        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="content">短信内容</param>
        /// <param name="tels">手机号，逗号分隔</param>
        public static void sendSms(string content, string tels)
        {
            Outbox.Append("sms", tels, content);
        }
    }
}

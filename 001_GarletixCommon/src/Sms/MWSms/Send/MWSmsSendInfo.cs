/*
 * Builds a verification-code text with a fixed signature and records it on the sms outbox channel.
 */
namespace Garletix.Common.Sms.MWSms.Send
{
    /// <summary>
    /// 梦网短信。短信网关在此不可达：短信写入发件箱的 sms.log
    /// </summary>
    public static class MWSmsSendInfo
    {
        /// <summary>
        /// 发送验证码
        /// </summary>
        public static bool SendCode(string mobile, string code, out string msg)
        {
            var message = new Message { mobile = mobile, content = "【搬运帮】您的验证码是" + code + "，请勿泄露给他人。" };
            Outbox.Append("sms", message.mobile, message.content);
            msg = "发送成功";
            // Success is reported unconditionally, and msg is set to the success text.
            return true;
        }
    }
}

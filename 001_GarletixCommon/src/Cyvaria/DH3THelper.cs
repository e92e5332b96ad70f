/*
 * Sends SMS texts, for verification codes and for missed calls to privacy numbers, by appending
 * each message to the sms outbox through Outbox.Append. Both methods return true once the message
 * has been appended.
 */
namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 大汉三通短信。短信网关在此不可达：短信写入发件箱的 sms.log
    /// </summary>
    public static class DH3THelper
    {
        /// <summary>
        /// 发送验证码
        /// </summary>
        public static bool SendCode(string mobile, string code)
        {
            // The code is inserted exactly as given; no format or length check is done.
            Outbox.Append("sms", mobile, "【搬运帮】您的验证码是" + code + "，请勿泄露给他人。");
            return true;
        }

        /// <summary>
        /// 隐私号首次来电未接通时，短信提醒被叫回电
        /// </summary>
        /// <param name="called">被叫手机号</param>
        /// <param name="bindPhone">隐私号</param>
        public static bool SendCallNotify(string called, string bindPhone)
        {
            Outbox.Append("sms", called, "【搬运帮】您有一个未接来电，对方通过号码" + bindPhone + "联系您，请及时回电。");
            return true;
        }
    }
}

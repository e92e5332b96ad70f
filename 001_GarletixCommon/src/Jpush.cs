/*
 * Every public method ends in Push. Push writes one entry on the jpush outbox channel with the
 * target app, the environment, the device ids, the content, any extras as JSON and the
 * time-to-live, then reports success. None of the arguments is checked.
 */
using System.Collections.Generic;

namespace Garletix.Common
{
    /// <summary>
    /// 极光推送。推送服务在此不可达：要推送的内容写入发件箱的 jpush.log
    /// </summary>
    public static class Jpush
    {
        private static bool Push(string appType, IEnumerable<string> registrationIds, string content, Dictionary<string, object> extras, long timeToLive, bool production)
        {
            // Device ids are joined with commas; extras go through ToJson, so any dates inside
            // them come out as yyyy-MM-dd HH:mm:ss.
            Outbox.Append("jpush", "推送端" + appType + (production ? "" : "(测试环境)") + "：" + string.Join(",", registrationIds),
                content + (extras == null ? "" : "\r\n" + extras.ToJson()) + "\r\n有效期" + timeToLive + "秒");
            // Always true, so callers never see a failed push.
            return true;
        }

        /// <summary>
        /// 推送给一批设备
        /// </summary>
        /// <param name="content">推送内容</param>
        /// <param name="appType">推送端：1货主端 2司机端 3工人端</param>
        /// <param name="extras">附加参数，可为null</param>
        /// <param name="timeToLive">离线保留秒数</param>
        /// <param name="onlineOnly">false时也推送给离线设备（测试环境）</param>
        /// <param name="registrationIds">设备ID</param>
        public static bool PushMessageToAll(string content, string appType, Dictionary<string, object> extras, long timeToLive, bool onlineOnly, string[] registrationIds)
        {
            // onlineOnly is passed as Push's production flag, so false adds the test-environment
            // label to the entry.
            return Push(appType, registrationIds, content, extras, timeToLive, onlineOnly);
        }

        /// <summary>
        /// 推送给多个设备
        /// </summary>
        /// <param name="production">是否正式环境</param>
        public static bool PusnMessageToMore(string[] registrationIds, string content, string appType, Dictionary<string, object> extras, long timeToLive, bool production)
        {
            return Push(appType, registrationIds, content, extras, timeToLive, production);
        }

        /// <summary>
        /// 推送给一个设备
        /// </summary>
        public static bool PusnMessageToOne(string registrationId, string title, string appType, Dictionary<string, object> extras, long timeToLive, bool production)
        {
            // The title becomes the entry's content, and the single id is wrapped in a one-element
            // array.
            return Push(appType, new[] { registrationId }, title, extras, timeToLive, production);
        }
    }
}

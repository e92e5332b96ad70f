/*
 * Each AXB call only writes its arguments to the log under the Dypl tag and reports failure.
 * Binding returns code -1 with no data, so callers never receive a tel_x or bind_id. Extending or
 * removing a binding returns false.
 */
using Garletix.Common.YiKeTongDyplsapi.AXB.Response;
using WxPayAPI;

namespace Garletix.Common.YiKeTongDyplsapi.AXB
{
    /// <summary>
    /// 移客通隐私号AXB。隐私号服务在此不可达：绑定一律答复失败（调用方改用真实号码），续期和解绑答复失败
    /// </summary>
    public static class YiKeDyplsapiAXB
    {
        /// <summary>
        /// The message shared by the log lines and the failed bind response.
        /// </summary>
        private const string Unavailable = "隐私号服务不可用";

        /// <summary>
        /// 绑定A、B号码
        /// </summary>
        /// <param name="id">请求ID</param>
        /// <param name="telA">A号码</param>
        /// <param name="telB">B号码</param>
        /// <param name="areaCode">区号，如 "010,0"</param>
        /// <param name="expiration">有效秒数</param>
        public static BindAxbResponse BindAxb(string id, string telA, string telB, string areaCode, int expiration)
        {
            Log.Debug("YiKeDyplsapiAXB", "绑定 " + id + " " + telA + " " + telB + " " + areaCode + " " + expiration + "秒：" + Unavailable, "Dypl");
            // Code -1 rather than 0 marks failure, and data stays null.
            return new BindAxbResponse { code = -1, message = Unavailable };
        }

        /// <summary>
        /// 延长绑定
        /// </summary>
        public static bool UpdateBind(string bindId, int expiration)
        {
            Log.Debug("YiKeDyplsapiAXB", "延长绑定 " + bindId + " " + expiration + "秒：" + Unavailable, "Dypl");
            return false;
        }

        /// <summary>
        /// 解除绑定
        /// </summary>
        public static bool UnBind(string bindId)
        {
            Log.Debug("YiKeDyplsapiAXB", "解绑 " + bindId + "：" + Unavailable, "Dypl");
            return false;
        }
    }
}

using WxPayAPI;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 抖音支付。抖音支付接口在此不可达：退款一律答复未退款（仅测试可设Accept为true）
    /// </summary>
    public class DyHelper
    {
        /// <summary>
        /// 仅测试用：为true时退款答复成功
        /// </summary>
        public static bool Accept { get; set; }

        /// <summary>
        /// 退款结果
        /// </summary>
        public class ReFundResult
        {
            /// <summary>
            /// 是否退款成功
            /// </summary>
            public bool state { get; set; }
            public string msg { get; set; }
        }

        /// <summary>
        /// 申请退款
        /// </summary>
        /// <param name="transactionNo">支付流水号</param>
        /// <param name="outNo">商户支付单号</param>
        /// <param name="amount">退款金额（分）</param>
        /// <param name="reason">退款原因</param>
        /// <param name="orderNo">订单号</param>
        /// <param name="notifyUrl">退款结果通知地址</param>
        public ReFundResult ReFund(string transactionNo, string outNo, int amount, string reason, string orderNo, string notifyUrl)
        {
            var result = Accept ? new ReFundResult { state = true, msg = "退款成功" } : new ReFundResult { state = false, msg = "退款被拒绝" };
            Log.Info("DyHelper", "抖音退款：" + orderNo + " " + outNo + " " + transactionNo + " " + amount + "分 " + reason + "：" + result.msg, "");
            return result;
        }
    }
}

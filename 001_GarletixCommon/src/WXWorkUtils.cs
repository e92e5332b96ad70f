namespace Garletix.Common
{
    /// <summary>
    /// 公众号模板消息。微信接口在此不可达：消息写入发件箱的 wechat.log
    /// </summary>
    public class WXWorkUtils
    {
        /// <summary>
        /// 订单支付成功通知
        /// </summary>
        /// <param name="openId">接收人openid</param>
        /// <param name="appId">公众号appid</param>
        /// <param name="appSecret">公众号密钥</param>
        /// <param name="url">点击跳转地址，可为空</param>
        /// <param name="amount">支付金额</param>
        /// <param name="payTime">支付时间</param>
        /// <param name="orderNo">订单号</param>
        /// <param name="keyword4">第4项，可为空</param>
        /// <param name="keyword5">第5项，可为空</param>
        /// <param name="first">标题</param>
        /// <param name="remark">备注</param>
        public bool SendOrderPaySucess(string openId, string appId, string appSecret, string url, string amount, string payTime, string orderNo, string keyword4, string keyword5, string first, string remark)
        {
            Outbox.Append("wechat", appId + "/" + openId,
                first + "\r\n支付金额：" + amount + "\r\n支付时间：" + payTime + "\r\n订单号：" + orderNo
                + (string.IsNullOrEmpty(keyword4) ? "" : "\r\n" + keyword4)
                + (string.IsNullOrEmpty(keyword5) ? "" : "\r\n" + keyword5)
                + "\r\n" + remark + (string.IsNullOrEmpty(url) ? "" : "\r\n" + url));
            return true;
        }
    }
}

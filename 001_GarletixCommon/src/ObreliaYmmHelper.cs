namespace Garletix.Common
{
    /// <summary>
    /// 通知运满满开放接口刷新订单。该服务在此不可达：通知写入发件箱的 notify.log
    /// </summary>
    public static class ObreliaYmmHelper
    {
        /// <summary>
        /// 订单变化通知
        /// </summary>
        /// <param name="serverHost">开放接口地址</param>
        public static void OrderRefreshNotify(string serverHost, bool isDev, string orderNo)
        {
            Outbox.Append("notify", serverHost + (isDev ? "(测试环境)" : ""), "订单刷新：" + orderNo);
        }
    }
}

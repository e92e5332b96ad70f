/*
 * Records an order-refresh notice for the driver service as an entry on the notify outbox channel,
 * tagged as test when isDev is true.
 */
namespace Garletix.Common
{
    /// <summary>
    /// 通知司机端服务刷新订单。该服务在此不可达：通知写入发件箱的 notify.log
    /// </summary>
    public static class ObreliaBusinessHelper
    {
        /// <summary>
        /// 订单变化通知
        /// </summary>
        public static void OrderRefreshNotify(bool isDev, string orderNo)
        {
            Outbox.Append("notify", "司机端服务" + (isDev ? "(测试环境)" : ""), "订单刷新：" + orderNo);
        }
    }
}

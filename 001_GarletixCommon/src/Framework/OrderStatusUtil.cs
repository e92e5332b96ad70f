namespace Garletix.Common.Framework
{
    /// <summary>
    /// 订单状态
    /// </summary>
    public static class OrderStatusUtil
    {
        /// <summary>
        /// 订单状态（Order.status）
        /// </summary>
        public enum OrderStatusEnum
        {
            /// <summary>
            /// 待抢单
            /// </summary>
            WaitConfirm = 0
        }

        /// <summary>
        /// 取消状态（Order.cancelStatus）
        /// </summary>
        public enum OrderCancelEnum
        {
            未取消 = 0
        }
    }
}

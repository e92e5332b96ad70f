/*
 * Composes fixed notification texts for invoices, driver approval, new driver orders and large
 * worker orders. Each text goes with its recipients to Send, which records one sms outbox entry
 * per call.
 */
namespace Garletix.Common
{
    /// <summary>
    /// 助通短信群发。短信网关在此不可达：短信写入发件箱的 sms.log
    /// </summary>
    public class ZhuTongSms
    {
        private bool Send(string[] mobiles, string content)
        {
            // All recipients share one entry, joined with commas; a null array throws in
            // string.Join.
            Outbox.Append("sms", string.Join(",", mobiles), content);
            // Always true.
            return true;
        }

        /// <summary>
        /// 发票开具通知
        /// </summary>
        /// <param name="name">称呼，可为空</param>
        public bool SendInvoiceSms(string name, string[] mobiles)
        {
            // A null name concatenates as empty, so the text continues straight after the
            // signature.
            return Send(mobiles, "【搬运帮】" + name + "您申请的发票已开具，请注意查收邮箱。");
        }

        /// <summary>
        /// 司机认证审核通过通知
        /// </summary>
        /// <param name="name">称呼，可为空</param>
        public bool SendDriverCheckedSms(string name, string[] mobiles)
        {
            return Send(mobiles, "【搬运帮】" + name + "您的司机认证已审核通过，快打开搬运帮司机端接单吧！");
        }

        /// <summary>
        /// 新订单通知司机
        /// </summary>
        public bool SendDriverOrderSms(string carTypeName, string[] mobiles)
        {
            return Send(mobiles, "【搬运帮】有新的" + carTypeName + "订单，赶紧打开搬运帮司机端抢单吧！");
        }

        /// <summary>
        /// 大单通知工人
        /// </summary>
        public bool SendBigOrderSms(string workerTypeName, int orderAmount, string[] mobiles)
        {
            return Send(mobiles, "【搬运帮】有一笔" + orderAmount + "元的" + workerTypeName + "大单，赶紧打开搬运帮工人端抢单吧！");
        }
    }
}

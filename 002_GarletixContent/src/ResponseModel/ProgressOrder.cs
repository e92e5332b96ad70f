/*
 * Response item for an order in progress. It holds the order number and status, and the business's
 * name, avatar, order count, star score and good rate. It also carries worker type, start and end
 * addresses, chat flags with an unread count, a more-orders flag and the order type.
 */
namespace Garletix.Content.ResponseModel
{
    public class ProgressOrder
    {
        public string OrderNo { get; set; }

        /// <summary>
        /// 订单状态(0:待接单;1:已经接单;2:司机上门;3:已服务;4:已完成)
        /// </summary>
        public int OrderStatus { get; set; }

        public string BusinessName { get; set; }

        public string BusinessAvatar { get; set; }

        public int OrderCount { get; set; }

        /// <summary>
        /// Star is a decimal, while GoodRate arrives already formatted as a string.
        /// </summary>
        public decimal Star { get; set; }

        public string GoodRate { get; set; }

        public string WorkerTypeName { get; set; }

        public string StartAddress { get; set; }

        public string EndAddress { get; set; }

        /// <summary>
        /// 是否可以点开订单聊天室
        /// </summary>
        public bool CanUseIm { get; set; }
        
        /// <summary>
        /// 订单聊天室未读信息条数
        /// </summary>
        public int ImUnreadCount { get; set; }

        /// <summary>
        /// 是否有更多订单(超过设置的数量,需要打开进行中订单页面)
        /// </summary>
        public bool HasMoreOrder { get; set; }
        
        /// <summary>
        /// 订单类型(0:订单,1:雇佣,2:回头车,3:新车,4:货运)
        /// </summary>
        public int OrderType { get; set; }
    }
}

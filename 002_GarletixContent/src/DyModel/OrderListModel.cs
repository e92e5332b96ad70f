namespace Garletix.Content.DyModel
{
    /// <summary>
    /// Order summary for listing. ServiceTime is a preformatted string, and CarCount is the count
    /// shown as the companion info.
    /// </summary>
    public class OrderListModel
    {
        /// <summary>
        /// 订单类型
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 预定物品
        /// </summary>
        public string BookName { get; set; }
        /// <summary>
        /// 预约时间
        /// </summary>
        public string ServiceTime { get; set; }
        /// <summary>
        /// 起始地
        /// </summary>
        public string StartAddress { get; set; }
        /// <summary>
        /// 目的地
        /// </summary>
        public string EndAddress { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 车型
        /// </summary>
        public string OrderType { get; set; }

        /// <summary>
        /// 同行信息
        /// </summary>
        public int CarCount { get; set; }
        /// <summary>
        /// 温馨提示
        /// </summary>
        public string Tips { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}

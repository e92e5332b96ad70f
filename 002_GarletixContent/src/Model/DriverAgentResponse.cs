namespace Garletix.Content.Model
{
    /// <summary>
    /// Every field is a string, including Time, so any formatting happens before this object is
    /// filled.
    /// </summary>
    public class DriverAgentResponse
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 车型
        /// </summary>
        public string CarType { get; set; }

        /// <summary>
        /// 起始地
        /// </summary>
        public string StartAddress { get; set; }

        /// <summary>
        /// 下单时间正式
        /// </summary>
        public string Time { get; set; }
    }
}

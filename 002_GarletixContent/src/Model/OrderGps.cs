/*
 * Pairs a decimal longitude and latitude with an integer count for that point.
 */
namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单坐标统计
    /// </summary>
    public class OrderGps
    {
        public decimal lng { get; set; }
        public decimal lat { get; set; }
        public int count { get; set; }
    }
}

/*
 * Single-integer result holder for an average order response time.
 */
namespace Garletix.Content.Model
{
    public class OrderAvgResponseTime
    {
        public int AvgTimes { get; set; }
    }
}

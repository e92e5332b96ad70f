/*
 * Holds just one string field, rn, as a query result row.
 */
using Garletix.Repository;
namespace Garletix.Content.Model
{
    /// <summary>
    /// 用于获取平均接单时间
    /// </summary>
    public class OrderAvgSerial
    {
        public string rn { get; set; }
    }
}

/*
 * Summarises uncancelled orders under review. One shared FROM/WHERE tail feeds both a count query
 * and a newest-by-createTime lookup, so both always apply the same filter.
 */
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public partial class OrderService
    {
        /// <summary>
        /// 待审核订单（reviewStatus>1 为审核中，未取消）：数量及最新一单
        /// </summary>
        public object GetReviewOrderInfo()
        {
            const string where = " from [Order] where reviewStatus>1 and cancelStatus=0";
            var count = ExecuteScalar<int>("select count(*)" + where);
            Order last = FirstOrDefault("select top 1 *" + where + " order by createTime desc");
            // When no row matches, last is null, so count is 0 and orderNo, reviewStatusMsg and
            // createTime all come out null.
            return new { count, orderNo = last?.orderNo, reviewStatusMsg = last?.reviewStatusMsg, createTime = last?.createTime.ToString("yyyy-MM-dd HH:mm:ss") };
        }
    }
}

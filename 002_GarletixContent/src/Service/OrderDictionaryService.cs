/*
 * Reads order dictionary rows; its one query returns the cancellation reasons, meaning rows whose
 * type equals CancelType and whose status is 1, ordered by sortId.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 订单字典数据服务类
    /// </summary>
    public class OrderDictionaryService : ServiceBase<OrderDictionary>
    {
        /// <summary>
        /// 取消原因的字典标识(OrderDictionary.type)
        /// </summary>
        public const int CancelType = 9;

        /// <summary>
        /// 已发布的取消原因，按排序
        /// </summary>
        public List<OrderDictionary> GetCancelList()
        {
            // The @0 placeholder takes CancelType, so changing the constant changes which rows
            // count as reasons; if nothing matches, the result is an empty list.
            return Query("where type=@0 and status=1 order by sortId", CancelType).ToList();
        }
    }
}

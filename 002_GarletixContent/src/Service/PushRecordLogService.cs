/*
 * Looks up in-site push log rows by id or, for an order, the row with the latest updatetime.
 */
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class PushRecordLogService : ServiceBase<PushRecordLog>
    {
        /// <summary>
        /// 获取站内推送记录
        /// </summary>
        /// <returns></returns>
        public PushRecordLog GetById(string id)
        {

            return FirstOrDefault("SELECT * FROM [PushRecordLog] WHERE id=@0", id);
        }

        /// <summary>
        /// 根据订单号获取站内推送记录
        /// </summary>
        /// <returns></returns>
        public PushRecordLog GetByOrderNo(string orderNo)
        {

            // When an order has several rows, TOP 1 with updatetime DESC returns the most recently
            // updated one.
            return FirstOrDefault("SELECT TOP 1 * FROM [PushRecordLog] WHERE orderNo=@0 order by updatetime DESC", orderNo);
        }
    }
}

/*
 * Looks up records in NoPushUserRecordLog by id, by order number and user id, or by order number
 * alone. Each lookup returns the first row that the base FirstOrDefault yields.
 */
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    #region
    /// <summary>
    /// 未开通营运城市计划内司机等级限制封装类
    /// </summary>
    public class NoPushUserRecordLogService : ServiceBase<NoPushUserRecordLog>
    {
        /// <summary>
        /// 根据id查询数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public NoPushUserRecordLog GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [NoPushUserRecordLog] WHERE id=@0",id);
        }
        /// <summary>
        /// 根据订单编号和司机id
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public NoPushUserRecordLog GetByOrderNoAndUserId(string orderNo, string userId)
        {
            // TOP 1 has no ORDER BY, so when several rows share the order and user, which one
            // comes back is not fixed.
            return FirstOrDefault("SELECT TOP 1 * FROM [NoPushUserRecordLog] WHERE orderNo=@0 and userId=@1", orderNo, userId);

        }
        /// <summary>
        /// 根据订单编号
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public NoPushUserRecordLog GetByOrderNoAndUserId(string orderNo)
        {
            // This one-argument overload filters by orderNo only and ignores the user, despite
            // sharing the name.
            return FirstOrDefault("SELECT TOP 1 * FROM [NoPushUserRecordLog] WHERE orderNo=@0", orderNo);

        }
    }
    #endregion
}

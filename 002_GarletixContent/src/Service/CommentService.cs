/*
 * Computes rating figures from the Comment table by averaging or counting star values for a given
 * driverId, and fetches a single comment by order number.
 */
using System;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 订单评价服务类
    /// </summary>
    public class CommentService : ServiceBase<Comment>
    {
        /// <summary>
        /// 司机平均星级，没有评价时为0
        /// </summary>
        /// <param name="driverId">司机Id</param>
        /// <returns></returns>
        public decimal GetDriverStar(Guid driverId)
        {
            // The average is rounded to one decimal using .NET's default to-even rounding, e.g.
            // stars 5, 4, 5 average 4.666… and return 4.7.
            return Math.Round(ExecuteScalar<decimal>("select avg(star) from [Comment] where driverId=@0", driverId), 1);
        }

        /// <summary>
        /// 工人平均星级，没有评价时为0
        /// </summary>
        /// <param name="workerId">工人Id</param>
        /// <returns></returns>
        public decimal GetWorkerStar(Guid workerId)
        {
            return Math.Round(ExecuteScalar<decimal>("select avg(star) from [Comment] where driverId=@0", workerId), 1);
        }

        /// <summary>
        /// 工人差评(两星及以下)订单数
        /// </summary>
        /// <param name="workerId">工人Id</param>
        /// <returns></returns>
        public int GetWorkerCpOrderCount(Guid workerId)
        {
            // Counts comments with star at or below 2 whose driverId column equals the given
            // worker Id.
            return ExecuteScalar<int>("select count(1) from [Comment] where driverId=@0 and star<=2", workerId);
        }

        /// <summary>
        /// 根据订单号获取评价
        /// </summary>
        public Comment GetModelByNo(string orderNo)
        {
            return FirstOrDefault("where orderNo=@0", orderNo);
        }
    }
}

/*
 * Answers membership questions about a driver after they grab an order. It checks whether a city
 * has the free membership offer, whether the driver's latest grab log still points at a live
 * order, and whether they already hold a VIP record. IsHasMemberNotPay combines the last two
 * checks.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Web;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class AfterSnapOrderBuyMemberService : ServiceBase<AfterSnapOrderBuyMemberSnapLog>
    {
        /// <summary>
        /// 判断当前城市是否开启平台赠送会员
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public bool IsOpen(string city)
        {
            // Only the first configuration row is read. Its Citys field is a comma list matched
            // exactly, so "A,,B" yields A and B, and partial names do not match.
            var model = DbHelper.CurrentDb.FirstOrDefault<AfterSnapOrderBuyMemberConfig>("select * from AfterSnapOrderBuyMemberConfig");
            if (model == null)
            {
                return false;
            }
            return model.Citys.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Any(t => t == city);
        }
        /// <summary>
        /// 判断目前是否是抢单后生成的订单
        /// </summary>
        /// <param name="userId">司机ID</param>
        /// <returns></returns>
        public bool HasSnapLog(string userId)
        {
            // Only the newest log by Id counts. Its order must exist under the same businessId and
            // have a cancelStatus of 0 or less.
            var snapLog = DbHelper.CurrentDb.FirstOrDefault<AfterSnapOrderBuyMemberSnapLog>("select top 1 * from AfterSnapOrderBuyMemberSnapLog where UserId=@UserId order by Id desc", new { UserId = userId });
            if (snapLog == null)
            {
                return false;
            }
            var order = DbHelper.CurrentDb.FirstOrDefault<Order>("select cancelStatus,businessId from [order] where orderNo=@orderNo and businessId=@businessId", new { orderNo = snapLog.OrderNo, businessId = userId });
            if (order == null || order.cancelStatus > 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断当前用户是否是抢单之后生成的会员订单
        /// </summary>
        /// <param name="userId">司机ID</param>
        /// <returns></returns>
        public bool IsHasMemberNotPay(string userId)
        {
            return HasSnapLog(userId) && !HasVip(userId);
        }

        /// <summary>
        /// 判断当前用户是否是会员
        /// </summary>
        /// <param name="userId">司机ID</param>
        /// <returns></returns>
        public bool HasVip(string userId)
        {
            // A row in either the VIP account log or the VIP grab-purchase log counts as
            // membership.
            var vipLog = new WorkerVIPAccountLogService().FirstOrDefault("select top 1 * from WorkerVIPAccountLog where userId=@userId", new { userId = userId });
            if (vipLog != null)
            {
                return true;
            }
            var memberLog = new WorkerVIPSnapBuyLogService().FirstOrDefault("select top 1 * from WorkerVIPSnapBuyLog where userId=@userId", new { userId = userId });
            if (memberLog != null)
            {
                return true;
            }
            return false;
        }
    }
}

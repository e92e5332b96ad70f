using System;
using System.Configuration;
using System.Linq;
using Garletix.Common.Cyvaria;
using Garletix.Content.Model;
using Garletix.Repository;
using Newtonsoft.Json;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 订单聊天服务类
    /// </summary>
    public class ImService : ServiceBase<Im_Group>
    {
        /// <summary>
        /// IM服务端，地址取自 appSettings ImServerHost
        /// </summary>
        private static ImHelper Helper
        {
            get { return new ImHelper(ConfigurationManager.AppSettings["ImServerHost"]); }
        }

        /// <summary>
        /// 为订单创建货主与师傅的聊天室，已有聊天室时把师傅拉入
        /// </summary>
        /// <param name="order">订单</param>
        public void CreateCov(Order order)
        {
            var config = DbHelper.CurrentDb.FirstOrDefault<Im_Config>("select top 1 * from [Im_Config]");
            if (config == null || !config.IsEnable) return;
            // With the city filter on, chat opens only in the listed cities.
            if (config.EnableCitys && !(config.OpenCitys ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(order.areaName)) return;

            var shipperId = order.shipperId.ToString().ToLower();
            var workerId = order.businessId?.ToString().ToLower();
            var group = FirstOrDefault("where OrderNo=@0", order.orderNo);
            if (group == null)
            {
                var groupId = Helper.CreateGroup(order.orderNo, shipperId);
                if (string.IsNullOrEmpty(groupId)) return;
                group = new Im_Group { OrderNo = order.orderNo, GroupId = groupId, UserIds = shipperId, CreateTime = DateTime.Now, IsOver = false };
                Insert(group);
            }
            if (!string.IsNullOrEmpty(workerId) && !group.UserIds.Split(',').Contains(workerId) && Helper.IntoGroup(group.GroupId, shipperId, workerId))
            {
                group.UserIds += "," + workerId;
                Update(group);
            }
        }

        /// <summary>
        /// 订单状态变化时通知聊天端刷新订单信息
        /// </summary>
        /// <param name="orderNo">订单号</param>
        /// <param name="userId">接收人Id</param>
        /// <param name="userType">接收人类型 1货主 3搬运工</param>
        public void OrderStatusChangePush(string orderNo, string userId, int userType = 1)
        {
            Helper.PushToUser(userId.ToLower(), JsonConvert.SerializeObject(new { action = "OrderStatusChange", orderNo = orderNo, userType = userType }));
        }
    }
}

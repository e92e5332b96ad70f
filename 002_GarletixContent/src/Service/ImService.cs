/*
 * Manages per-order chat groups on an IM server, storing each group in Im_Group with a
 * comma-separated UserIds list of lowercase member ids. CreateCov creates the group with the
 * shipper and then adds the worker, ConversationInfo resolves the stored members to shipper or
 * worker profiles, and the other methods pass straight through to ImHelper.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Garletix.Common;
using Garletix.Common.Cyvaria;
using Garletix.Content.ImModel.Response;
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
            // Each access builds a new ImHelper from the ImServerHost app setting; nothing is
            // cached between calls.
            get { return new ImHelper(ConfigurationManager.AppSettings["ImServerHost"]); }
        }

        /// <summary>
        /// 为订单创建货主与师傅的聊天室，已有聊天室时把师傅拉入
        /// </summary>
        /// <param name="order">订单</param>
        public void CreateCov(Order order)
        {
            var config = DbHelper.CurrentDb.FirstOrDefault<Im_Config>("select top 1 * from [Im_Config]");
            // A missing Im_Config row, or one with IsEnable off, turns chat creation off entirely.
            if (config == null || !config.IsEnable) return;
            // With the city filter on, chat opens only in the listed cities.
            if (config.EnableCitys && !(config.OpenCitys ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(order.areaName)) return;

            var shipperId = order.shipperId.ToString().ToLower();
            // businessId may be null; workerId is then null and only the group with the shipper is
            // ensured.
            var workerId = order.businessId?.ToString().ToLower();
            var group = FirstOrDefault("where OrderNo=@0", order.orderNo);
            if (group == null)
            {
                var groupId = Helper.CreateGroup(order.orderNo, shipperId);
                // An empty group id from the IM server means nothing is stored, so a later call
                // for the same order tries creating the group again.
                if (string.IsNullOrEmpty(groupId)) return;
                group = new Im_Group { OrderNo = order.orderNo, GroupId = groupId, UserIds = shipperId, CreateTime = DateTime.Now, IsOver = false };
                Insert(group);
            }
            // The worker is appended only if not already listed and the IM server accepted the
            // join, e.g. "s" becomes "s,w"; a failed join leaves UserIds unchanged so a later call
            // retries.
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
            // userId must not be null; the payload is JSON such as
            // {"action":"OrderStatusChange","orderNo":"…","userType":1}.
            Helper.PushToUser(userId.ToLower(), JsonConvert.SerializeObject(new { action = "OrderStatusChange", orderNo = orderNo, userType = userType }));
        }

        /// <summary>
        /// 聊天室成员的IM用户Id转为用户Id，不是用户Id的(如客服)返回空
        /// </summary>
        /// <param name="userId">IM用户Id</param>
        public string clearUserId(string userId)
        {
            Guid id;
            // Ids that are not Guids, such as customer service accounts, map to an empty string;
            // valid ones come back in Guid's default hyphenated form.
            return Guid.TryParse((userId ?? "").Trim(), out id) ? id.ToString() : string.Empty;
        }

        /// <summary>
        /// 聊天室消息列表
        /// </summary>
        /// <param name="groupId">群Id</param>
        /// <param name="page">页码</param>
        /// <param name="limit">分页大小</param>
        public List<ImHelper.MsgListModel> MsgList(string groupId, int page, int limit)
        {
            return Helper.MsgList(groupId, page, limit);
        }

        /// <summary>
        /// 订单聊天室的会话信息：成员、群Id、会话Id、是否被举报；订单没有聊天室时为null
        /// </summary>
        /// <param name="orderNo">订单号</param>
        public ConversationInfoResponseModel ConversationInfo(string orderNo)
        {
            var group = FirstOrDefault("where OrderNo=@0", orderNo);
            if (group == null) return null;
            // Empty entries and members that are not Guids are dropped before any lookup.
            var userIds = group.UserIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(clearUserId).Where(t => t != string.Empty).ToArray();
            // Each id is looked up in both the shipper and worker services, and matches are tagged
            // UserType 1 for shippers and 3 for workers.
            var users = new UserShipperService().GetById(userIds).Select(t => new ConversationInfoResponseModel.UInfo { UserType = 1, UserId = t.id.ToString(), FilterMobile = Utils.ReplaceToNewChar(t.tel), NickName = t.name, HeadImage = t.avatar })
                .Concat(new UserWorkerService().GetById(userIds).Select(t => new ConversationInfoResponseModel.UInfo { UserType = 3, UserId = t.id.ToString(), FilterMobile = Utils.ReplaceToNewChar(t.tel), NickName = t.name, HeadImage = t.avatar })).ToList();
            // CovId is fetched for the first remaining member, which is the shipper when CreateCov
            // created the group; IsReport is true if any Im_Reports row exists for the order.
            return new ConversationInfoResponseModel
            {
                IsReport = ExecuteScalar<int>("select count(*) from [Im_Reports] where OrderNo=@0", orderNo) > 0,
                UserInfos = users,
                GroupOrUserId = group.GroupId,
                CovId = userIds.Length > 0 ? Helper.GetCovId(group.GroupId, userIds[0]) : string.Empty
            };
        }
    }
}

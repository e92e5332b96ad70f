using System;
using System.Collections.Generic;

namespace Garletix.Content.ImModel.Response
{
    /// <summary>
    /// One entry in the conversation list. Times are sent as preformatted strings, not DateTime.
    /// </summary>
    public class ConversationListResponseModel
    {
        /// <summary>
        /// 会话id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 群聊id或附近接单人用户Id
        /// </summary>
        public string GroupOrUserId { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 会话类型
        /// </summary>
        public ConversationTypeEnum Type { get; set; }
        /// <summary>
        /// 与当前会话关联的订单编号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 最后的消息
        /// </summary>
        public string LastMsg { get; set; }
        /// <summary>
        /// 最后消息时间
        /// </summary>
        public string LastMsgTime { get; set; }

        /// <summary>
        /// 未读条数
        /// </summary>
        public int UnreadCount { get; set; }

        /// <summary>
        /// 会话是否结束
        /// </summary>
        public bool IsOver { get; set; }

        /// <summary>
        /// 会话是否置顶
        /// </summary>
        public bool IsTop { get; set; }

        /// <summary>
        /// Avatar URLs shown for the conversation. Group chats can list several.
        /// </summary>
        public List<string> AvatarList { get; set; }
    }
}

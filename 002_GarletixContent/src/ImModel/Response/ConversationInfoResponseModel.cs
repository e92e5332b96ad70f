using System.Collections.Generic;

namespace Garletix.Content.ImModel.Response
{
    /// <summary>
    /// Details of one conversation: report state, the users taking part, the other side's id and
    /// the conversation id.
    /// </summary>
    public class ConversationInfoResponseModel
    {
        /// <summary>
        /// 是否已举报
        /// </summary>
        public bool IsReport { get; set; }


        /// <summary>
        /// 用户基本信息
        /// </summary>
        public List<UInfo> UserInfos { get; set; }


        /// <summary>
        /// 对方的用户ID或群组ID
        /// </summary>
        public string GroupOrUserId { get; set; }
        /// <summary>
        /// 当前会话ID
        /// </summary>
        public string CovId { get; set; }


        /// <summary>
        /// Basic profile of one user in the conversation. UserType tells the kinds of user apart.
        /// </summary>
        public class UInfo
        {
            /// <summary>
            /// 用户类型
            /// </summary>
            public int UserType { get; set; }

            /// <summary>
            /// 电话号码
            /// </summary>
            public string FilterMobile { get; set; }
            /// <summary>
            /// 用户ID
            /// </summary>
            public string UserId { get; set; }
            /// <summary>
            /// 用户昵称
            /// </summary>
            public string NickName { get; set; }
            /// <summary>
            /// 用户头像
            /// </summary>
            public string HeadImage { get; set; }
        }
    }
}

using Garletix.Common.Cyvaria;

namespace Garletix.Content.ImModel.Response
{
    public class MsgListResponseModel
    {
        /// <summary>
        ///  消息Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 消息发送用户Id
        /// </summary>
        public string FromUserId { get; set; }

        /// <summary>
        /// 是否自己发送的
        /// </summary>
        public bool IsSelfMessage { get; set; }

        /// <summary>
        /// 消息时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 已读?
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// Type and content of the message body.
        /// </summary>
        public MsgDetail Msg { get; set; }


        /// <summary>
        /// Content is read according to MsgType, using the ImHelper message type enum.
        /// </summary>
        public class MsgDetail
        {
            /// <summary>
            /// 消息类型
            /// </summary>
            public ImHelper.MsgTypeEnum MsgType { get; set; }
            /// <summary>
            /// 消息内容
            /// </summary>
            public string Content { get; set; }
        }
    }
}

namespace Garletix.Content.ImModel.Request
{
    /// <summary>
    /// Message to send. type is a plain int here, while responses use ImHelper.MsgTypeEnum.
    /// </summary>
    public class SendMsgRequestModel
    {
        /// <summary>
        /// 对方的群id或用户id
        /// </summary>
        public string groupId { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string content { get; set; }
    }
}

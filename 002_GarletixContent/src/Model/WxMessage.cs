using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 公众号收到的消息及回复
    /// </summary>
    [TableName("WxMessage")]
    [Serializable]
    [PrimaryKey("Id")]
    public class WxMessage
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 发送者 openid
        /// </summary>
        public string FromUserName { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 回复内容
        /// </summary>
        public string Reply { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

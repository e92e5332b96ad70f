using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 公众号关键词自动回复
    /// </summary>
    [TableName("WxMessageAutoReply")]
    [Serializable]
    [PrimaryKey("Id")]
    public class WxMessageAutoReply
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 关键词
        /// </summary>
        public string Kwd { get; set; }

        /// <summary>
        /// 回复内容
        /// </summary>
        public string Reply { get; set; }
    }
}

using System;

namespace Garletix.Common.Extensions
{
    /// <summary>
    /// 用户当天在线时长，存于Redis哈希 user:online:yyyyMMdd
    /// </summary>
    public class UserOnLine
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 用户类型
        /// </summary>
        public int UserType { get; set; }
        /// <summary>
        /// 最后在线时间
        /// </summary>
        public DateTime LastOnLineTime { get; set; }
        /// <summary>
        /// 在线秒数
        /// </summary>
        public int DurationSeconds { get; set; }
    }
}

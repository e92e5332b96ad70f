using System;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 用户当日在线时长（存于 Redis）
    /// </summary>
    [Serializable]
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
        /// 在线时长（秒）
        /// </summary>
        public int DurationSeconds { get; set; }

        /// <summary>
        /// 最后在线时间
        /// </summary>
        public DateTime LastOnLineTime { get; set; }
    }
}

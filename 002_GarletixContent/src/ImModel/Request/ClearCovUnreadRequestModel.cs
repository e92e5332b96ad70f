using System;

namespace Garletix.Content.ImModel.Request
{
    /// <summary>
    /// Identifies which conversation's unread count to clear, either by covId or by groupId.
    /// </summary>
    public class ClearCovUnreadRequestModel
    {
        /// <summary>
        /// 会话ID
        /// </summary>
        public string covId { get; set; }
        /// <summary>
        /// 群id或用户id ,covId为空时传  Type=1
        /// </summary>
        public string groupId { get; set; }
    }
}

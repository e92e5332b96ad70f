using System;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 雇主的常用工人及雇佣次数
    /// </summary>
    [Serializable]
    public class businessIdCount
    {
        /// <summary>
        /// 工人ID
        /// </summary>
        public Guid workerId { get; set; }

        /// <summary>
        /// 雇佣次数
        /// </summary>
        public int cnt { get; set; }
    }
}

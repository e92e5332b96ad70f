using System;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 雇主常用工人及雇佣次数
    /// </summary>
    public class businessIdCount
    {
        /// <summary>
        /// 工人Id
        /// </summary>
        public Guid workerId { get; set; }

        /// <summary>
        /// 雇佣次数
        /// </summary>
        public int cnt { get; set; }
    }
}

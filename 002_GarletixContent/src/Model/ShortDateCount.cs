using System;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 按日期（或状态）分组的计数
    /// </summary>
    [Serializable]
    public class ShortDateCount
    {
        /// <summary>
        /// 日期或分组名
        /// </summary>
        public string curDate { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int cnt { get; set; }
    }
}

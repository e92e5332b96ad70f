using System;

namespace Garletix.Content.Service.Ext.AreaMonitor
{
    /// <summary>
    /// One account log entry. CreateTime is already a string, so formatting happens before it is
    /// set.
    /// </summary>
    public class AreaUserAccountLogResponseModel
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string CreateTime { get; set; }
    }
}

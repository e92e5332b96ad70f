using System.Collections.Generic;

namespace Garletix.Content.Service.Ext.AreaMonitor
{
    /// <summary>
    /// Area configuration returned to clients. Entitlement holds objects of any shape. Both lists
    /// are null unless assigned.
    /// </summary>
    public class ConfigResponseModel
    {
        /// <summary>
        /// 系统是否启用申请
        /// </summary>
        public bool IsOpenApply { get; set; }
        /// <summary>
        /// 保证金
        /// </summary>
        public decimal Deposit { get; set; }
        /// <summary>
        /// 运营电话
        /// </summary>
        public string OperationMobile { get; set; }
        /// <summary>
        /// 运营二维码
        /// </summary>
        public string OperationQrUrl { get; set; }
        /// <summary>
        /// 区域权益
        /// </summary>
        public List<object> Entitlement { get; set; }
        /// <summary>
        /// 区域默认半径
        /// </summary>
        public decimal DefaultRange { get; set; }
        /// <summary>
        /// 要求列表
        /// </summary>
        public List<string> RequireList { get; set; }
        /// <summary>
        /// 奖励池
        /// </summary>
        public string Pool { get; set; }
    }
}

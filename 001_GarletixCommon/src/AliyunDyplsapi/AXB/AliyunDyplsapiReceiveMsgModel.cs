namespace Garletix.Common.AliyunDyplsapi.AXB
{
    /// <summary>
    /// 号码隐私保护通话回执
    /// </summary>
    public class AliyunDyplsapiReceiveMsgModel
    {
        /// <summary>
        /// 通话ID
        /// </summary>
        public string call_id { get; set; }
        /// <summary>
        /// 呼叫时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string call_time { get; set; }
        /// <summary>
        /// 呼叫类型
        /// </summary>
        public string call_type { get; set; }
        /// <summary>
        /// 号池Key
        /// </summary>
        public string pool_key { get; set; }
        /// <summary>
        /// 绑定关系ID
        /// </summary>
        public string sub_id { get; set; }
        /// <summary>
        /// 外部ID（订单号）
        /// </summary>
        public string out_id { get; set; }
    }
}

namespace Garletix.Common.YiKeTongDyplsapi.AXB.Response
{
    /// <summary>
    /// 移客通AXB绑定结果，code为0表示成功
    /// </summary>
    public class BindAxbResponse
    {
        public int code { get; set; }
        public string message { get; set; }
        public BindAxbData data { get; set; }
    }

    /// <summary>
    /// 绑定数据
    /// </summary>
    public class BindAxbData
    {
        /// <summary>
        /// 隐私号X
        /// </summary>
        public string tel_x { get; set; }
        /// <summary>
        /// 绑定ID
        /// </summary>
        public string bind_id { get; set; }
    }
}

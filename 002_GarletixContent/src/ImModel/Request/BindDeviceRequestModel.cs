namespace Garletix.Content.ImModel.Request
{
    /// <summary>
    /// 设备注册
    /// </summary>
    public class BindDeviceRequestModel
    {
        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// 个推CID
        /// </summary>
        public string PushClientId { get; set; }
    }
}

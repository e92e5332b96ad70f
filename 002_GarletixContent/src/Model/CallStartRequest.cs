/*
 * Call-start request body carrying app, bind and call identifiers, the calling, peer and telX
 * numbers, the call time and a userData string.
 */
namespace Garletix.Content.Model
{
    /// <summary>
    /// 通话开始数据请求
    /// </summary>
    public class CallStartRequest
    {
        public string appId { get; set; }
        public string bindId { get; set; }
        public string callId { get; set; }
        public string callNo { get; set; }
        public string peerNo { get; set; }
        public string telX { get; set; }
        public string callTime { get; set; }
        public string userData { get; set; }
    }
}

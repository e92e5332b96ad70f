/*
 * Request body for a call-end notification keyed by appId, bindId and callId. It holds the
 * calling, peer and x numbers, call, start and finish times, and finish type and state.
 */
namespace Garletix.Content.Model
{
    public class CallEndRequest
    {
        public string appId { get; set; }
        public string bindId { get; set; }
        public string callId { get; set; }
        public string callNo { get; set; }
        public string peerNo { get; set; }
        public string x { get; set; }
        public string callTime { get; set; }
        public string startTime { get; set; }
        public string finishTime { get; set; }
        /// <summary>
        /// callDuration is the only numeric field; every time here is a string.
        /// </summary>
        public int callDuration { get; set; }
        public string finishType { get; set; }
        public string finishState { get; set; }
        public string userData { get; set; }
        public string videoCallFlag { get; set; }
    }
}

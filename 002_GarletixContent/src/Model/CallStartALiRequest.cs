/*
 * Request body for a call-start notification with snake_case fields. It carries identifiers, pool
 * and sub keys, the phone, peer, secret and displayed numbers, the call time, and control type and
 * message.
 */
namespace Garletix.Content.Model
{
    public class CallStartALiRequest
    {
        public string phone_no { get; set; }
        public string pool_key { get; set; }
        public string city { get; set; }
        public string out_id { get; set; }
        public string sub_id { get; set; }
        /// <summary>
        /// unconnected_cause is the only int; every other field here is a string.
        /// </summary>
        public int unconnected_cause { get; set; }
        public string call_time { get; set; }
        public string peer_no { get; set; }
        public string called_display_no { get; set; }
        public string call_id { get; set; }
        public string partner_key { get; set; }
        public string id { get; set; }
        public string secret_no { get; set; }
        public string call_type { get; set; }
        public string control_type { get; set; }
        public string control_msg { get; set; }
    }
}

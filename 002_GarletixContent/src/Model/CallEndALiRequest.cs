/*
 * Request body for a call-end notification, using snake_case fields. It holds call and record
 * identifiers, the phone, peer, secret and displayed numbers, and pool and sub keys. It also
 * carries call, ring, start and release times, recording URLs, and the release and unconnected
 * causes.
 */
namespace Garletix.Content.Model
{
    public class CallEndALiRequest
    {
        public string phone_no { get; set; }
        public string city { get; set; }
        public string call_out_time { get; set; }
        public string ring_time { get; set; }
        public string record_url { get; set; }
        public string ring_record_url { get; set; }
        public string free_ring_time { get; set; }
        public string control_msg { get; set; }
        public string id { get; set; }
        /// <summary>
        /// secret_no is an int here, while CallStartALiRequest holds the same field as a string.
        /// </summary>
        public int secret_no { get; set; }
        /// <summary>
        /// call_type is also an int here but a string in CallStartALiRequest.
        /// </summary>
        public int call_type { get; set; }
        public string control_type { get; set; }
        public string release_time { get; set; }
        public string pool_key { get; set; }
        public string sub_id { get; set; }
        public int unconnected_cause { get; set; }
        public string call_time { get; set; }
        public string peer_no { get; set; }
        public string called_display_no { get; set; }
        public int release_dir { get; set; }
        public string call_id { get; set; }
        public string start_time { get; set; }
        public string partner_key { get; set; }
        public string out_id { get; set; }
        public int release_cause { get; set; }
        public string extension { get; set; }
    }
}

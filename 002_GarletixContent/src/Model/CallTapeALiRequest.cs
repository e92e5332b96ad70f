/*
 * Call-recording notification body holding pool_key, subs_id, call_id and call_time strings.
 */
namespace Garletix.Content.Model
{
    public class CallTapeALiRequest
    {
        public string pool_key { get; set; }
        public string subs_id { get; set; }
        public string call_id { get; set; }
        public string call_time { get; set; }
    }
}

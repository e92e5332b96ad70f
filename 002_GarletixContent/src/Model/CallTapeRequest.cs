/*
 * Call-recording notification body holding app, bind and call identifiers, the recordUrl and a
 * userData string.
 */
namespace Garletix.Content.Model
{
    public class CallTapeRequest
    {
        public string appId { get; set; }
        public string bindId { get; set; }
        public string callId { get; set; }
        public string recordUrl { get; set; }
        public string userData { get; set; }
    }
}

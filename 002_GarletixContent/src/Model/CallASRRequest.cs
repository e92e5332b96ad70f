/*
 * Request body carrying speech-recognition results for one call: call and partner identifiers, the
 * secret number, a status code, the billed duration and the recognised sentences.
 */
namespace Garletix.Content.Model
{
    public class CallASRRequest
    {
        public string callId { get; set; }
        public long bizDuration { get; set; }
        public string partnerKey { get; set; }
        public string secretNo { get; set; }
        public string statusCode { get; set; }
        public SecretAsrSentenceDTO[] sentences { get; set; }

        /// <summary>
        /// One recognised sentence with begin and end times, text and channel, plus silence,
        /// speech-rate and emotion values kept as strings.
        /// </summary>
        public class SecretAsrSentenceDTO
        {
            public long endTime { get; set; }
            public string silenceDuration { get; set; }
            public long beginTime { get; set; }
            public string text { get; set; }
            public int channelId { get; set; }
            public string speechRate { get; set; }
            public string emotionValue { get; set; }
        }
    }
}

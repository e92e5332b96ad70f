/*
 * Transcribes raw audio bytes by posting them to a flash speech-recognition endpoint, then scans
 * the text for keywords and digit runs. CheckUrl passes the bytes to Analysis, which builds a
 * sorted query, signs it with HMACSHA1, puts the signature in the Authorization header and sends
 * the audio as the request body. The sentences of the first result are ordered by start time,
 * labelled by speaker and joined. CheckContent then fills a CheckResult. No token request is made
 * on this path.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 多别名识别
    /// </summary>
    public class TxMedioIdentify
    {
        private TokenRes TokenResult;
        /// <summary>
        /// Becomes the last segment of the request path, so it is covered by the signature.
        /// </summary>
        private String appId = "YOUR_APP_ID";
        private String SecretId = "YOUR_SECRET_ID";
        /// <summary>
        /// HMAC key for the signature in Analysis.
        /// </summary>
        private String SecretKey = "YOUR_SECRET_KEY";

        /// <summary>
        /// 对请求参数进行编码
        /// </summary>
        /// <param name="str">编码之前的字符串</param>
        /// <returns>编码完成之后的字符串</returns>
        private string UrlEncode(string str)
        {
            string result = HttpUtility.UrlEncode(str).Replace("+", "%20").Replace("*", "%2A").Replace("%7E", "~");
            result = result.Replace("%3a", "%253A");
            return Regex.Replace(result, "%[0-9a-fA-F]{2}", m => m.Value.ToUpperInvariant());
        }

        /// <summary>
        /// SHA1加密
        /// </summary>
        /// <param name="text">加密字符</param>
        /// <param name="key">密钥</param>
        /// <returns>加密后字符</returns>
        private string HMACSHA1(string text, string key)
        {
            // Base64 HMAC-SHA1 of the UTF-8 text under the UTF-8 key; the using block disposes the
            // hasher.
            var result = string.Empty;
            using (var hmacsha1 = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hashBytes = hmacsha1.ComputeHash(Encoding.UTF8.GetBytes(text));
                result = Convert.ToBase64String(hashBytes);
            }
            return result;
        }

        private string GetTimeSpan()
        {
            // Milliseconds since the Unix epoch, cut to the first 10 digits, which equals whole
            // seconds while the count has 13 digits; 1234567890123 ms gives "1234567890".
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString().Substring(0, 10);
        }

        /// <summary>
        /// The shape of the JSON response; flash_result is a list, and Analysis reads only its
        /// first entry.
        /// </summary>
        class ResponseData
        {
            public string request_id { get; set; }
            public List<flash_result> flash_result { get; set; }
        }
        class flash_result
        {
            public string text { get; set; }
            public string channel_id { get; set; }
            public List<Sentences> sentence_list { get; set; }
        }
        class Sentences
        {
            public string text { get; set; }
            public long start_time { get; set; }
            public long end_time { get; set; }

            public int speaker_id { get; set; }
        }

        private List<Sentences> Analysis(byte[] data)
        {
            SortedDictionary<string, object> ssd = new SortedDictionary<string, object>() {
                { "secretid", SecretId},
                { "engine_type", "8k_zh"},
                { "voice_format", "mp3"},
                { "timestamp", GetTimeSpan()},
                { "speaker_diarization", "1"},
                { "first_channel_only", "1"}
            };
            var afs = new List<string>();
            foreach (var item in ssd)
            {
                // Values are joined unescaped, and the same text goes into both the signature and
                // the URL.
                afs.Add(string.Format($"{item.Key}={item.Value}"));
            }
            // The path ends with '?', so in both the signed text and the URL the query follows it
            // directly.
            var uri = $@"asr.cloud.tencent.com/asr/flash/v1/{appId}?";
            var s = string.Join("&", afs);
            // The signed text is "POST", the host, the path and then the sorted query, e.g.
            // "...?engine_type=8k_zh&first_channel_only=1&secretid=...". The URL below must match
            // it apart from the scheme.
            var s_s = HMACSHA1("POST" + uri + s, SecretKey);
            using (WebClient mywebclient = new WebClient())
            {
                // The Base64 signature goes into the header as it is; the audio bytes become the
                // body of the POST.
                mywebclient.Headers.Add("Authorization", s_s);
                mywebclient.Headers.Add("Content-Type", "application/octet-stream");
                try
                {
                    string url = "https://" + uri + s;
                    string content = Encoding.UTF8.GetString(mywebclient.UploadData(url, data));
                    var ddd = JsonConvert.DeserializeObject<ResponseData>(content);
                    // An empty result list means no sentences, so CheckUrl checks empty text.
                    if (!ddd.flash_result.Any()) return new List<Sentences>();
                    return ddd.flash_result[0].sentence_list.OrderBy(t => t.start_time).ToList();
                }
                catch (WebException ex)
                {
                    HttpWebResponse response = (HttpWebResponse)ex.Response;
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        var s2 = reader.ReadToEnd();
                        // An error body with this code gives an empty list; any other error body
                        // becomes the message of a new exception.
                        if (s2.Contains("40270002"))
                        {
                            return new List<Sentences>();
                        }
                        throw new Exception(s2);
                    }
                }
                catch (Exception ex) { throw; }
            }
        }
        /// <summary>
        /// 对音频进行关键词识别，并返回关键词列表
        /// </summary>
        /// <param name="auduiData">音频数据</param>
        /// <param name="keywords">需要定位的关键词集合</param>
        /// <returns>音频中已定位的关键词列表</returns>
        public CheckResult CheckUrl(byte[] auduiData, IEnumerable<string> keywords)
        {
            string medioContent = "";
            // Null or empty audio skips the request, and the empty text is checked instead.
            if (auduiData == null || auduiData.Length == 0)
            {
                medioContent = "";
            }
            else
            {
                try
                {
                    var objs = Analysis(auduiData);
                    var dic = new Dictionary<int, string>();
                    var names = new string[] { "A", "B", "C", "D", "E", "F", "G" };
                    // The speaker id indexes the label array, so id 0 is "A" and 1 is "B". Any
                    // exception in this block, including an id past 6, reaches the caller, so a
                    // failed recognition is not taken for audio without keywords.
                    objs.Select(t => t.speaker_id).Distinct().ToList().ForEach(item =>
                    {
                        dic.Add(item, names[item]);
                    });
                    // Example: speaker 0 saying "hi" then speaker 1 saying "7" give "A：hiB：7".
                    medioContent = string.Join("", objs.Select(t => $"{dic[t.speaker_id]}：{t.text}"));
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
            var res = CheckContent(medioContent, keywords);
            return res;
        }

        /// <summary>
        /// Same matching as MedioIdentify: keywords found as case-sensitive substrings in the
        /// caller's order, plus every run of digits.
        /// </summary>
        private CheckResult CheckContent(string medioContent, IEnumerable<string> keywords)
        {
            var keyList = keywords.Where(t => medioContent.Contains(t));
            var nums = Regex.Matches(medioContent, @"\d+").Cast<Match>().Select(t => t.Value);
            return new CheckResult
            {
                Content = medioContent,
                Kwds = keyList.ToList(),
                Nums = nums.ToList(),
            };
        }

        public class TokenRes
        {
            public string UserId { get; set; }

            public string Id { get; set; }

            public long ExpireTime { get; set; }
        }

        public class CheckResult
        {
            public string Content { get; set; }
            public List<string> Kwds { get; set; }
            public List<string> Nums { get; set; }
            /// <summary>
            /// True when at least one keyword or number was found; it throws if either list is
            /// null.
            /// </summary>
            public bool HasValue { get { return Kwds.Any() || Nums.Any(); } }
        }
    }
}

/*
 * Turns a recorded call, given by URL, into text labelled by channel, then scans that text for
 * keywords and digit runs. CheckUrl calls Analysis, which sends the audio address and a token to a
 * flash speech-recognition endpoint. When no token is passed, GetToken builds a signed CreateToken
 * request with UrlEncode and HMACSHA1 and stores the result in TokenResult for the life of the
 * instance. The recognized sentences come back ordered by begin time, get a letter per channel and
 * are joined into one string. CheckContent then matches the keywords and collects the numbers into
 * a CheckResult.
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
    public class MedioIdentify
    {
        /// <summary>
        /// Set by the first successful GetToken and returned by every later call on the same
        /// instance.
        /// </summary>
        private TokenRes TokenResult;
        /// <summary>
        /// Sent as the appkey query parameter in Analysis.
        /// </summary>
        private String appkey = "YOUR_APPKEY";
        private String AccessKey_ID = "YOUR_ACCESS_KEY_ID";
        /// <summary>
        /// Used with a trailing '&amp;' appended as the HMAC key when GetToken signs its request.
        /// </summary>
        private String AccessKey_Secret = "YOUR_ACCESS_KEY_SECRET";


        /// <summary>
        /// 对请求参数进行编码
        /// </summary>
        /// <param name="str">编码之前的字符串</param>
        /// <returns>编码完成之后的字符串</returns>
        private string UrlEncode(string str)
        {
            // HttpUtility writes a space as '+', so it becomes %20, and it leaves '*' literal, so
            // it becomes %2A; e.g. 'a b*' becomes 'a%20b%2A'.
            string result = HttpUtility.UrlEncode(str).Replace("+", "%20").Replace("*", "%2A").Replace("%7E", "~");
            // HttpUtility writes a colon as lowercase %3a; this turns it into %253A, the encoded
            // form of %3A. It must run before the uppercasing below, because after that the
            // lowercase match would no longer be found.
            result = result.Replace("%3a", "%253A");
            // Uppercases the hex digits of every escape, e.g. %2f becomes %2F, since HttpUtility
            // emits them in lowercase.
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

            // Keyed SHA-1 over the UTF-8 bytes of the text, using the UTF-8 bytes of the key,
            // returned as Base64; GetToken passes the secret plus '&' as the key.
            HMACSHA1 hmacsha1 = new HMACSHA1();

            hmacsha1.Key = System.Text.Encoding.UTF8.GetBytes(key);

            byte[] dataBuffer = System.Text.Encoding.UTF8.GetBytes(text);

            byte[] hashBytes = hmacsha1.ComputeHash(dataBuffer);

            return Convert.ToBase64String(hashBytes);



        }


        /// <summary>
        /// 获取token
        /// </summary>
        /// <returns>token</returns>
        public TokenRes GetToken()
        {
            // With a cached token, the method returns without building or sending a request.
            if (TokenResult != null) return TokenResult;
            // The sorted dictionary fixes the parameter order, and both the string to sign and the
            // final query follow it.
            var ssd = new SortedDictionary<string, string>();
            ssd.Add("AccessKeyId", AccessKey_ID);
            ssd.Add("Action", "CreateToken");
            ssd.Add("Version", "2019-02-28");
            ssd.Add("Format", "JSON");
            ssd.Add("RegionId", "cn-shanghai");
            // The stamp is taken from the UTC clock, whatever the host time zone.
            ssd.Add("Timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            ssd.Add("SignatureMethod", "HMAC-SHA1");
            ssd.Add("SignatureVersion", "1.0");
            // A new GUID for each request serves as the nonce; an empty format string gives the
            // same hyphenated form as "D".
            ssd.Add("SignatureNonce", Guid.NewGuid().ToString(""));

            var list = new List<string>();
            foreach (var item in ssd)
            {
                list.Add(item.Key + "=" + item.Value);
            }
            // The string to sign is the method, the encoded path '/' and one encoding of the raw
            // key=value pairs joined by '&', e.g.
            // GET&%2F&AccessKeyId%3D...%26Action%3DCreateToken...
            var str = "GET&" + UrlEncode("/") + "&" + UrlEncode(string.Join("&", list));

            // The Base64 signature is URL-encoded, so its '+', '/' and '=' characters survive in
            // the query.
            var sign = UrlEncode(HMACSHA1(str, AccessKey_Secret + "&"));
            // Signature is added only after signing, so it is not part of the signed text, but it
            // does appear in the sorted query.
            ssd.Add("Signature", sign);
            list.Clear();
            foreach (var item in ssd)
            {
                list.Add(item.Key + "=" + item.Value);
            }
            // In the query that is sent, the other values are joined raw; only Signature was
            // encoded.
            var a = string.Join("&", list);
            using (WebClient mywebclient = new WebClient())
            {
                try
                {
                    string content = Encoding.UTF8.GetString(mywebclient.DownloadData("http://nls-meta.cn-shanghai.aliyuncs.com/?" + a));
                    var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                    // The body's Token object is turned back into JSON with ToString and then read
                    // as TokenRes, whose Id is what Analysis sends.
                    TokenResult = JsonConvert.DeserializeObject<TokenRes>(result["Token"].ToString());
                    return TokenResult;
                }
                catch (WebException ex)
                {
                    // On an HTTP error, the response body is read and control falls through to the
                    // null return below.
                    HttpWebResponse response = (HttpWebResponse)ex.Response;
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        var s = reader.ReadToEnd();
                    }
                }
                catch (Exception ex) { throw; }
            }

            return null;
        }

        /// <summary>
        /// One recognized sentence as the endpoint returns it; begin_time sets the order of the
        /// sentences, and channel_id picks the speaker letter in CheckUrl.
        /// </summary>
        class Sentences
        {
            public string text { get; set; }
            public long begin_time { get; set; }
            public long end_time { get; set; }

            public int channel_id { get; set; }
        }

        /// <summary>
        /// All input goes in the query string, each value escaped with Uri.EscapeDataString. The
        /// service fetches the audio itself from audio_address as 8000 Hz wav.
        /// </summary>
        private List<Sentences> Analysis(string audio_address, string token = "")
        {
            SortedDictionary<string, object> ssd = new SortedDictionary<string, object>() {
                { "appkey", appkey},
                { "format", "wav"},
                { "token", string.IsNullOrWhiteSpace(token)?GetToken().Id:token},
                { "audio_address", audio_address},
                { "enable_inverse_text_normalization", "True"},
                { "sample_rate", 8000},
            };
            var afs = new List<string>();
            foreach (var item in ssd)
            {
                afs.Add(string.Format($"{item.Key}={Uri.EscapeDataString(item.Value.ToString())}"));
            }
            using (WebClient mywebclient = new WebClient())
            {
                try
                {
                    string url = "https://nls-gateway-cn-shanghai.aliyuncs.com/stream/v1/FlashRecognizer?" + string.Join("&", afs);
                    // UploadData with an empty array sends a POST whose only content is the query
                    // parameters.
                    byte[] data = { };
                    string content = Encoding.UTF8.GetString(mywebclient.UploadData(url, data));

                    Dictionary<string, object> keywordsDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);

                    Dictionary<string, object> resultDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(keywordsDict["flash_result"].ToString());
                    // flash_result and its sentences are read one level at a time, each
                    // deserialized from the ToString of the level above.
                    var temp = JsonConvert.DeserializeObject<List<Sentences>>(resultDict["sentences"].ToString()).OrderBy(t => t.begin_time).ToList();
                    return temp;
                }
                catch (WebException ex)
                {
                    HttpWebResponse response = (HttpWebResponse)ex.Response;
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        var s = reader.ReadToEnd();
                        // An error body containing this code gives an empty list, so CheckUrl sees
                        // audio with no text; any other error body becomes the message of a new
                        // exception.
                        if (s.Contains("40270002"))
                        {
                            return new List<Sentences>();
                        }
                        throw new Exception(s);
                    }
                }
                catch (Exception ex) { throw; }
            }
        }
        /// <summary>
        /// 对音频进行关键词识别，并返回关键词列表
        /// </summary>
        /// <param name="audio_address">音频URL</param>
        /// <param name="keywords">需要定位的关键词集合</param>
        /// <param name="token">token</param>
        /// <returns>音频中已定位的关键词列表</returns>
        public CheckResult CheckUrl(string audio_address, IEnumerable<string> keywords, string token = "")
        {
            string medioContent = "";
            // A blank address skips recognition. The empty text then gives empty Kwds and Nums,
            // unless a keyword is itself the empty string.
            if (string.IsNullOrWhiteSpace(audio_address))
            {
                medioContent = "";
            }
            else
            {
                try
                {
                    var objs = Analysis(audio_address, token);
                    var dic = new Dictionary<int, string>();
                    var names = new string[] { "A", "B", "C", "D", "E", "F", "G" };
                    // Labels come from channel_id used as an index, so channel 0 is "A". Any
                    // failure here, including a channel past 6, reaches the caller.
                    objs.Select(t => t.channel_id).Distinct().ToList().ForEach(item =>
                    {
                        dic.Add(item, names[item]);
                    });
                    // Example: channel 0 saying "hello" and channel 1 saying "42" give
                    // "A：helloB：42", with a full-width colon and no separator between sentences.
                    medioContent = string.Join("", objs.Select(t => $"{dic[t.channel_id]}：{t.text}"));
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
        /// Keeps the keywords that occur as plain, case-sensitive substrings, in the caller's order
        /// and with duplicates kept. Every run of digits is collected in text order; "A：room 12
        /// floor 3" gives Nums ["12", "3"].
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
            /// True when at least one keyword or number was found; Any throws if either list is
            /// null.
            /// </summary>
            public bool HasValue { get { return Kwds.Any() || Nums.Any(); } }
        }
    }
}

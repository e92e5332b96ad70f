/*
 * Turns a text string into audio bytes through a text-to-speech WebSocket service. CreateMedia
 * builds the JSON request with the text Base64-encoded. GetAuthUrl signs the endpoint with an
 * HMAC-SHA256 over host, date and request line, and adds the result as query parameters.
 * ConnectAndSendMessage then sends the request and gathers reply messages, each reassembled by
 * ReceiveData, until one reports a status other than 1. CreateMedia blocks until this finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 科大讯飞超拟人合成接口
    /// </summary>
    public class KdxfHelper
    {
        static async Task<byte[]> ConnectAndSendMessage(Uri serverUri, string message)
        {
            using (var client = new ClientWebSocket())
            {
                try
                {
                    client.ConnectAsync(serverUri, CancellationToken.None).Wait();

                    // 发送消息
                    byte[] buffer = Encoding.UTF8.GetBytes(message);
                    // The whole request goes out as a single text frame (endOfMessage true) right
                    // after connecting. The loop below then reads replies until the service
                    // signals the end.
                    client.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Text, true, CancellationToken.None).Wait();

                    List<string> audioList = new List<string>();
                    bool isReceive = true;
                    while (isReceive)
                    {
                        byte[] res = ReceiveData(client);
                        string response = Encoding.UTF8.GetString(res);

                        var json = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
                        var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(json["data"].ToString());

                        string audioBase = data["audio"].ToString();
                        audioList.Add(audioBase);
                        // Only status 1 keeps the loop running, and any other value stops it. The
                        // audio of every message, including the last, is kept in arrival order. A
                        // missing key or a non-numeric status throws, and the catch blocks turn
                        // that into a null result.
                        isReceive = int.Parse(data["status"].ToString()) == 1;
                    }
                    // Each Base64 chunk is decoded on its own, and the byte arrays are joined in
                    // arrival order.
                    client.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing due to normal completion", CancellationToken.None);
                    // 转BYTE输出
                    return audioList.Select(t => Convert.FromBase64String(t)).SelectMany(t => t).ToArray();
                }
                catch (WebSocketException ex)
                {
                    WebSocketReceiveResult response = ex.Data as WebSocketReceiveResult;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                }

                // Reached only after an exception. Any failure in connecting, sending, receiving
                // or parsing yields null, and non-WebSocket errors are also written to the
                // console.
                return null;
            }
        }

        static byte[] ReceiveData(ClientWebSocket client)
        {
            List<byte> bufferList = new List<byte>();

            // Each read uses a fresh 10,240-byte buffer and copies only result.Count bytes. The
            // loop below repeats until EndOfMessage, so a 25,000-byte message takes at least three
            // reads and is returned whole.
            var receiveBuffer = new ArraySegment<byte>(new byte[1024 * 10]);
            var result = client.ReceiveAsync(receiveBuffer, CancellationToken.None).Result;
            for (int i = 0; i < result.Count; i++)
            {
                //获取服务器解码的数据，并先将数据存储到字节集合中
                bufferList.Add(receiveBuffer.Array[i]);
            }

            while (!result.EndOfMessage)//表示连续接受数据的方式的结束标识
            {
                receiveBuffer = new ArraySegment<byte>(new byte[1024 * 10]);
                result = client.ReceiveAsync(receiveBuffer, CancellationToken.None).Result;
                for (int i = 0; i < result.Count; i++)
                {
                    //获取服务器解码的数据，并先将数据存储到字节集合中
                    bufferList.Add(receiveBuffer.Array[i]);
                }
            }
            return bufferList.ToArray();
        }

        static string GetAuthUrl(string hostUrl, string apiKey, string apiSecret)
        {
            // URL解析
            Uri url = new Uri(hostUrl);

            // 生成日期
            string dateFormat = "ddd, dd MMM yyyy HH:mm:ss GMT";
            // The en-US culture keeps day and month names in English whatever the thread culture
            // is. UtcNow matches the literal GMT in the format.
            var cultureInfo = new System.Globalization.CultureInfo("en-US");
            TimeZoneInfo hkTimeZone = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
            string date = DateTime.UtcNow.ToString(dateFormat, cultureInfo);
            // The signed text is three lines: host, date and request line. For the path /v2/tts
            // the request line is "GET /v2/tts HTTP/1.1". The same date string is reused below as
            // the date parameter, so the signed and sent values agree.
            string signatureOrigin = "host: " + url.Host + "\ndate: " + date + "\nGET " + url.AbsolutePath + " HTTP/1.1";

            // 用HMAC-SHA256加密
            string signature;
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(apiSecret)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(signatureOrigin));
                signature = Convert.ToBase64String(hash);
            }

            // 构造授权字符串
            string authorizationOrigin = $"api_key=\"{apiKey}\", algorithm=\"hmac-sha256\", headers=\"host date request-line\", signature=\"{signature}\"";
            // 进行Base64编码
            string authorization = $"authorization=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(authorizationOrigin))) + "&date=" + Uri.EscapeDataString(date) + "&host=" + Uri.EscapeDataString(url.Host);


            // 构造URL
            string authUrl = url.Scheme + "://" + url.Host + url.PathAndQuery + "?" + authorization;

            return authUrl;
        }

        public static byte[] CreateMedia(string msg)
        {
            string hostUrl = "https://tts-api.xfyun.cn/v2/tts";
            string appId = "<APP_ID>";
            string apiKey = "<API_KEY>";
            string apiSecret = "<API_SECRET>";

            var bodyObj = new
            {
                common = new
                {
                    app_id = appId
                },
                business = new
                {
                    aue = "lame",
                    sfl = 1,
                    vcn = "xiaoyan",
                    tte = "UTF8",
                    auf = "audio/L16;rate=16000"
                },
                data = new
                {
                    status = 2,
                    text = Convert.ToBase64String(Encoding.UTF8.GetBytes(msg))
                }
            };
            // The signature covers only host, date and path, so swapping the scheme to wss after
            // signing leaves it valid.
            var url = GetAuthUrl(hostUrl, apiKey, apiSecret).Replace("https://", "wss://");
            Uri serverUri = new Uri(url);
            return ConnectAndSendMessage(serverUri, Newtonsoft.Json.JsonConvert.SerializeObject(bodyObj)).Result;
        }
    }
}

/*
 * Turns a text into speech through a WebSocket text-to-speech service and saves the returned audio
 * as a file named after an order number. CreateMedia builds the JSON request and gets a signed URL
 * from GetAuthUrl, switching its scheme to wss. It then blocks while ConnectAndSendMessageAsync
 * sends the request, joins the base64 audio of every reply and writes the file. Errors in the
 * exchange are written to the console rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace Garletix.Common
{

    public class xf
    {
        /// <summary>
        /// Sends one text frame, then reads replies until one has data.status "2", writes the
        /// joined audio and closes the socket.
        /// </summary>
        private static async Task ConnectAndSendMessageAsync(Uri serverUri, string message, string orderno)
        {
            using (ClientWebSocket client = new ClientWebSocket())
            {
                try
                {
                    // 连接到WebSocket服务器
                    await client.ConnectAsync(serverUri, CancellationToken.None);
                    Console.WriteLine("Connected to WebSocket server.");

                    // 发送消息到WebSocket服务器
                    byte[] buffer = Encoding.UTF8.GetBytes(message);
                    await client.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Text, true, CancellationToken.None);
                    Console.WriteLine("Message sent to WebSocket server: " + message);

                    // 接收服务器的响应
                    byte[] receiveBuffer = new byte[1024000];
                    // Frames are gathered until each JSON reply is whole, and the audio of the
                    // replies is joined until the one with status 2.
                    string response;
                    string status;
                    MemoryStream audioStream = new MemoryStream();
                    do
                    {
                        // A fresh stream per reply keeps the frames of one JSON message apart from
                        // the next.
                        MemoryStream messageStream = new MemoryStream();
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await client.ReceiveAsync(new ArraySegment<byte>(receiveBuffer), CancellationToken.None);
                            messageStream.Write(receiveBuffer, 0, result.Count);
                        } while (!result.EndOfMessage);
                        response = Encoding.UTF8.GetString(messageStream.ToArray());
                        var json = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
                        // The "data" value is turned back into JSON text and read again as string
                        // pairs, and a missing "audio" or "status" key throws into the general
                        // catch below.
                        var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(json["data"].ToString());
                        string audioBase = data["audio"].ToString();
                        byte[] chunk = Convert.FromBase64String(audioBase);
                        audioStream.Write(chunk, 0, chunk.Length);
                        status = data["status"];
                    } while (status != "2");
                    // The file name is orderno plus ".wav", so a repeated order number replaces
                    // the earlier file.
                    string outputFilePath = "e:/Apps/byb_v6/Assets/upload/" + orderno + ".wav";
                    byte[] audioBytes = audioStream.ToArray();
                    try
                    {
                        File.WriteAllBytes(outputFilePath, audioBytes);
                        Console.WriteLine("音频文件已成功保存为: " + outputFilePath);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("保存音频文件时出错: " + ex.Message);
                    }
                    // Only the last reply, the one with status "2", is still held in response
                    // here.
                    Console.WriteLine("Message received from WebSocket server: " + response);

                    // 关闭WebSocket连接
                    await client.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing due to normal completion", CancellationToken.None);
                    Console.WriteLine("WebSocket connection closed.");
                }
                catch (WebSocketException)
                {
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Signs the host, date and request line with HMAC-SHA256 under apiSecret and appends the
        /// signature as query parameters.
        /// </summary>
        private static string GetAuthUrl(string hostUrl, string apiKey, string apiSecret)
        {
            Uri uri = new Uri(hostUrl); /* 获取鉴权url */
            string format = "ddd, dd MMM yyyy HH:mm:ss GMT";
            CultureInfo culture = new CultureInfo("en-US");
            TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
            // The date is taken in UTC and formatted with en-US names, so it reads the same on any
            // machine, and it is signed and sent as one value.
            string date = DateTime.UtcNow.ToString(format, culture);
            // For the path "/v2/tts" the last line reads "GET /v2/tts HTTP/1.1", and the three
            // lines are joined by "\n" in this fixed order.
            string builder = "host: " + uri.Host + "\ndate: " + date + "\nGET " + uri.AbsolutePath + " HTTP/1.1";
            using (HMACSHA256 hmacsha256 = new HMACSHA256(Encoding.UTF8.GetBytes(apiSecret)))
            {
                byte[] hash = hmacsha256.ComputeHash(Encoding.UTF8.GetBytes(builder));
                string signature = Convert.ToBase64String(hash);
                string authorization = "api_key=\"" + apiKey + "\", algorithm=\"hmac-sha256\", headers=\"host date request-line\", signature=\"" + signature + "\"";
                // The whole authorization text is base64-encoded and then escaped, because base64
                // can hold "+", "/" and "=".
                string encodedAuthorization = Convert.ToBase64String(Encoding.UTF8.GetBytes(authorization));
                string author = "authorization=" + Uri.EscapeDataString(encodedAuthorization) + "&date=" + Uri.EscapeDataString(date) + "&host=" + uri.Host;
                string url = uri.Scheme + "://" + uri.Host + uri.PathAndQuery + "?" + author;
                return url;
            }
        }

        /// <summary>
        /// Blocks the caller until the audio for msg is saved or the exchange fails.
        /// </summary>
        public static void CreateMedia(string msg, string orderno)
        {
            string hostUrl = "https://tts-api.xfyun.cn/v2/tts";
            string apiKey = "YOUR_APP_ID"; //XF
            string apiSecret = "YOUR_API_KEY";
            string apiKeyMaster = "YOUR_API_SECRET";

            string textToSynthesize = msg;
            // The whole text goes in one request with data.status 2, encoded as base64 of its
            // UTF-8 bytes.
            var requestJson = new
            {
                common = new
                {
                    app_id = apiKey
                },
                business = new
                {
                    aue = "lame",
                    sfl = 1,
                    vcn = "xiaoyan",
                    speed = 20,
                    volume = 10,
                    tte = "UTF8",
                    abc = "audio/L16;rate=16000",
                },
                data = new
                {
                    status = 2,
                    text = Convert.ToBase64String(Encoding.UTF8.GetBytes(textToSynthesize))
                }

            };

            // The value in apiSecret is passed as the key and apiKeyMaster as the signing secret.
            string url = GetAuthUrl(hostUrl, apiSecret, apiKeyMaster).Replace("https://", "wss://");
            Uri serverUri = new Uri(url);
            // Wait blocks the calling thread, and since the async method catches its own
            // exceptions, this call normally returns after a failure too.
            Task.Run(() => ConnectAndSendMessageAsync(serverUri, JsonConvert.SerializeObject(requestJson), orderno)).Wait();
        }

    }
}

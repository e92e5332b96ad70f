/*
 * Runs a WeChat official account for the app: it answers pushed events and text messages, links
 * people who scan a QR code to their accounts, builds sign-up QR images and sends template
 * notifications. A QR image request stores a new GUID in Redis under "wxpublic:session:" for five
 * minutes, mapped to a shipper id or a "driver"/"worker"-prefixed id. It then asks WeChat for a
 * temporary QR whose scene string is that GUID. When the person later subscribes or scans,
 * ReceiveMsg reads the GUID back from EventKey, looks up the session and writes the sender's
 * OpenID to the matching account. The push methods find a shipper's OpenID in UserOpenIds and send
 * through SendTplMsg or SendClassTplMsg, and each send fetches a fresh access token first.
 */
using Garletix.Common.Redis;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Garletix.Content.Model;
using ThoughtWorks.QRCode.Codec;
using Garletix.Common.Cyvaria;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Has no fields, so each call reads config, Redis or the database afresh and instances can be
    /// created per call.
    /// </summary>
    public class WxService
    {
        /// <summary>
        /// Builds the passive text-reply XML. ReceiveMsg passes the sender as openId and the
        /// receiving account as fromUserName, so the reply goes back to whoever wrote. The text is
        /// placed inside CDATA as is.
        /// </summary>
        private string ReturnMsg(string openId, string fromUserName, string text)
        {
            var xmlData = $@"
<xml>
  <ToUserName><![CDATA[{openId}]]></ToUserName>
  <FromUserName><![CDATA[{fromUserName}]]></FromUserName>
  <CreateTime>{DateTime.Now:yyyy-MM-dd HH:mm:ss}</CreateTime>
  <MsgType><![CDATA[text]]></MsgType>
  <Content><![CDATA[{text}]]></Content>
</xml>
";

            return xmlData;
        }

        /// <summary>
        /// Posts the app id and secret from ConfigService as JSON to the stable-token endpoint and
        /// returns the token text. Nothing is cached here, so every caller makes one HTTP round
        /// trip. An error response yields an empty string, which callers still append to their
        /// request URLs.
        /// </summary>
        private string GetPublicAccessToken()
        {
            string access_token = string.Empty;

            if (string.IsNullOrWhiteSpace(access_token))
            {
                //微信公共平台
                var requestData = new
                {
                    grant_type = "client_credential",
                    appid = ConfigService.ShipperH5WxPay_APPID,
                    secret = ConfigService.ShipperH5WxPay_AppSecret
                };
                var accessTokenUrl = "https://api.weixin.qq.com/cgi-bin/stable_token";
                using (var client = new WebClient())
                {
                    var req_body = JsonConvert.SerializeObject(requestData);
                    // UploadData without a method argument sends a POST.
                    var returnText = client.UploadData(accessTokenUrl, System.Text.Encoding.UTF8.GetBytes(req_body));
                    var responseText = System.Text.Encoding.UTF8.GetString(returnText);
                    var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(responseText);

                    // A WeChat error reply carries errcode/errmsg instead of access_token.
                    // Returning empty makes the caller's later request fail at WeChat instead of
                    // throwing here.
                    if (!result.ContainsKey("access_token"))
                    {
                        return string.Empty;
                    }

                    access_token = result["access_token"].ToString();
                    var expires_in = int.Parse(result["expires_in"].ToString());
                }
            }

            return access_token;
        }

        /// <summary>
        /// Parses the pushed XML and takes one of three branches: subscribe/SCAN binding,
        /// unsubscribe unbinding, or text auto-reply. Any other message leaves the reply empty. A
        /// reply XML is returned in every case, even when its content is empty.
        /// </summary>
        public string ReceiveMsg(string xmlStr)
        {
            var reply = string.Empty;
            var msg = new WxMsgEventModel(xmlStr);

            // Event is empty for ordinary messages, because GetXmlText returns an empty string for
            // an absent tag, so text messages fall through to the later branch.
            if (msg.Event == "subscribe" || msg.Event == "SCAN")   //关注 | 扫码
            {
                // A new follower's subscribe carries "qrscene_<guid>", while a SCAN from an
                // existing follower carries the bare guid. Stripping the prefix makes both yield
                // the same key. For example, "qrscene_ab12" becomes "ab12", which is looked up as
                // "wxpublic:session:ab12".
                var eventKey = msg.EventKey.Replace("qrscene_", "");
                WxPayAPI.Log.Info("eventkey", msg.EventKey, "");
                // The session lives five minutes. If the lookup comes back null or blank, the code
                // falls to the generic welcome text.
                var userId = RedisHelper.Get("wxpublic:session:" + eventKey) ?? string.Empty;
                WxPayAPI.Log.Info("eventkeyUserid", userId, "");
                var name = string.Empty;

                var userid = string.Empty;
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    // The prefixes come from GetWorkerSubscribeQrCode: "worker15" loads worker
                    // "15", and "driver15" loads UserBusiness "15". Any other value is treated as
                    // a shipper id stored by GetSubscribeQrCode.
                    if (userId.StartsWith("worker"))
                    {
                        var user = new UserWorkerService().GetById(userId.Replace("worker", ""));

                        // Overwrites the stored OpenID so later notifications for this account
                        // reach the WeChat user who just scanned.
                        user.openid_wx = msg.FromUserName;
                        new UserWorkerService().Save(user);

                        userid = user.id.ToString();
                        name = user.name;
                    }
                    else if (userId.StartsWith("driver"))
                    {
                        var user = new UserBusinessService().GetById(userId.Replace("driver", ""));

                        user.openid_wx = msg.FromUserName;
                        new UserBusinessService().Save(user);

                        userid = user.id.ToString();
                        name = user.name;
                    }
                    else
                    {
                        // Shipper links live in UserOpenIds, keyed by user and app id, instead of
                        // on the user row. BindPublicNumber keeps an existing row unchanged.
                        BindPublicNumber(userId, ConfigService.ShipperH5WxPay_APPID, msg.FromUserName);
                        var user = DbHelper.CurrentDb.FirstOrDefault<UserShipper>("select Id,name from UserShipper where Id=@Id", new { Id = userId });

                        // If no shipper row exists, the raw session id is still used for the red
                        // packet and the name stays blank.
                        userid = user?.id.ToString() ?? userId;
                        name = user?.name ?? string.Empty;
                    }


                    reply = $@"欢迎回来，{name} 感谢您的关注！";

                    // 推送红包
                    RedPacketHelper.AddPacketCountFromSubscribePublicNumber(userid);
                }
                else
                    reply = "欢迎关注使用搬运帮，如果您是：\r\n【雇主】请领取“818元优惠券”，下单搬家、货运、用工省心省钱！\r\nhttps://a.app.qq.com/o/simple.jsp?pkgname=com.glimmer.carrycport\r\n【司机】请下载“搬运帮APP司机端”接搬家、货运订单服务赚钱！\r\nhttps://a.app.qq.com/o/simple.jsp?pkgname=com.glimmer.carrybport\r\n【工人】请下载“搬运帮APP工人端”接搬运、装卸订单服务赚钱！\r\nhttps://a.app.qq.com/o/simple.jsp?pkgname=com.glimmer.worker";
            }
            else if (msg.Event == "unsubscribe")    //取消关注
            {
                // Clears the OpenID on worker and business rows. No reply text is set, so the
                // returned XML has empty content.
                UnBindPublicNumber(msg.FromUserName);
            }
            else if (msg.MsgType.Equals("text", StringComparison.OrdinalIgnoreCase))   //文本消息
            {
                // This default reply stays when no keyword row matches.
                reply = "需要人工客服帮忙？点击这里<a href=\"https://services.movehelp.example/chat.html?cr=微信&cw=YOUR_CHAT_WIDGET_ID\">在线客服</a>";
                // The second condition matches when the incoming text contains a stored keyword.
                // For example, keyword "price" matches "what is the price". When several rows
                // match, only one is used.
                var message = DbHelper.CurrentDb.FirstOrDefault<WxMessageAutoReply>("select * from WxMessageAutoReply where Kwd like '%@Kwd%' or @Kwd like CONCAT('%',Kwd,'%')", new { Kwd = msg.Content });
                if (message != null)
                {
                    reply = message.Reply;
                }

                // Each text message is logged together with the reply actually sent. CreateDate
                // keeps only the date part, while CreateTime keeps the full timestamp.
                var m = new WxMessage()
                {
                    CreateDate = DateTime.Today,
                    CreateTime = DateTime.Now,
                    FromUserName = msg.FromUserName,
                    Message = msg.Content,
                    Reply = reply
                };
                DbHelper.CurrentDb.Insert(m);

            }

            // Sender and receiver are swapped here so the reply is addressed back to the person
            // who wrote.
            return ReturnMsg(msg.FromUserName, msg.ToUserName, reply);
        }

        /// <summary>
        /// 获取引导关注二维码
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public byte[] GetSubscribeQrCode(string userId)
        {
            // The GUID is both the QR scene string and the Redis key suffix. Format "N" gives 32
            // hex digits without hyphens.
            string guid = Guid.NewGuid().ToString("N");

            // The WeChat URL is requested before the session is stored, so if that request throws,
            // no session is written.
            var url = GetPublicQrCode(guid);

            // WeChat keeps the QR valid for seven days but the session lasts five minutes. A later
            // scan still subscribes the person but gets the generic welcome.
            RedisHelper.Set<string>("wxpublic:session:" + guid, userId, TimeSpan.FromMinutes(5));  //会话5分钟

            // Byte mode with UTF-8 encodes the URL as raw bytes, scale 12 sets pixels per module,
            // and level M sets error correction.
            var qre = new QRCodeEncoder()
            {
                QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE,
                QRCodeScale = 12,
                QRCodeVersion = 0,
                QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M
            };

            using (var img = qre.Encode(url, Encoding.UTF8))
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    // The image is written as JPEG bytes, and both the image and the stream are
                    // disposed by the using blocks.
                    img.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    return stream.ToArray();
                }
            }
        }
        /// <summary>
        /// Resolves a login token to a driver (UserBusiness) or worker account and stores the
        /// prefixed id, so ReceiveMsg later updates that account's openid_wx. "driver" is tested
        /// first, so a token containing both words takes the driver path. If neither word appears
        /// or no user is found, an empty session value is stored and a scan gets the generic
        /// welcome.
        /// </summary>
        public byte[] GetWorkerSubscribeQrCode(string token)
        {
            string guid = Guid.NewGuid().ToString("N");
            string schutxt = string.Empty;

            if (token.Contains("driver"))
            {
                var gps = new LoginTokenService().GetUUID(token, 2);
                var user = new UserBusinessService().GetById(gps);
                if (user != null)
                    schutxt = "driver" + user.id.ToString();
            }
            else if (token.Contains("worker"))
            {
                var gps = new LoginTokenService().GetUUID(token, 3);
                var user = new UserWorkerService().GetById(gps);
                if (user != null)
                    schutxt = "worker" + user.id.ToString();
            }

            var url = GetPublicQrCode(guid);

            // The empty value is stored too. This still creates a session key, but ReceiveMsg
            // treats a blank value as "no user".
            RedisHelper.Set<string>("wxpublic:session:" + guid, schutxt, TimeSpan.FromMinutes(5));  //会话5分钟

            var qre = new QRCodeEncoder()
            {
                QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE,
                QRCodeScale = 12,
                QRCodeVersion = 0,
                QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M
            };

            using (var img = qre.Encode(url, Encoding.UTF8))
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    img.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// 获取带参数(临时)的公众号推广二维码
        /// </summary>
        /// <param name="scene_str"></param>
        /// <returns></returns>
        private string GetPublicQrCode(string scene_str)
        {
            // A new token is fetched for each QR. An empty token makes WeChat reply with an error,
            // which leads to an empty URL below.
            var accessTokenUrl = "https://api.weixin.qq.com/cgi-bin/qrcode/create?access_token=" + GetPublicAccessToken();

            //expire_seconds: 604800 有效时间：默认7天，秒为单位

            var requestData = "{\"expire_seconds\": 604800, \"action_name\": \"QR_STR_SCENE\", \"action_info\": {\"scene\": {\"scene_str\": \"" + scene_str + "\"}}}";

            using (var client = new WebClient())
            {
                var returnText = client.UploadData(accessTokenUrl, System.Text.Encoding.UTF8.GetBytes(requestData));
                var responseText = System.Text.Encoding.UTF8.GetString(returnText);
                var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(responseText);
                // Returns the QR content URL from WeChat, or an empty string on an error reply.
                // That string is what gets drawn into the image.
                return result.ContainsKey("url") ? result["url"].ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Sends a fixed-slot template message: first, keyword1–5 and remark are always sent, even
        /// when empty, plus an optional link or mini-program jump. It returns the parsed response
        /// and its raw text. A WeChat error code still gives a non-null result, but any exception
        /// (network, JSON) gives null.
        /// </summary>
        public SendTplResult SendTplMsg(string openId, string tplId, string firstValue = "", string keyword1Value = "", string keyword2Value = "", string keyword3Value = "", string keyword4Value = "", string keyword5Value = "", string remarkValue = "", string appid = "", string url = "", string pagepath = "")
        {
            var access_token = GetPublicAccessToken();

            var accessTokenUrl = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=" + access_token;

            var requestData = new Tpl()
            {
                touser = openId,
                template_id = tplId,
                url = url,
                miniprogram = new Tpl.Miniprogram()
                {
                    appid = appid,
                    pagepath = pagepath
                },
                data = new Tpl.Data()
                {
                    first = new Tpl.Data.Msg() { value = firstValue },
                    keyword1 = new Tpl.Data.Msg() { value = keyword1Value },
                    keyword2 = new Tpl.Data.Msg() { value = keyword2Value },
                    keyword3 = new Tpl.Data.Msg() { value = keyword3Value },
                    keyword4 = new Tpl.Data.Msg() { value = keyword4Value },
                    keyword5 = new Tpl.Data.Msg() { value = keyword5Value },
                    remark = new Tpl.Data.Msg() { value = remarkValue }
                }
            };

            try
            {
                using (var client = new WebClient())
                {
                    var returnText = client.UploadData(accessTokenUrl, System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(requestData)));
                    var responseText = System.Text.Encoding.UTF8.GetString(returnText);
                    var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(responseText);

                    return new SendTplResult { res = result, pushContent = responseText };
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same flow as SendTplMsg, but data is serialized as given, so property names become
        /// template field keys. For example, new { thing_1 = new { value = "x" } } becomes
        /// {"thing_1":{"value":"x"}}.
        /// </summary>
        public SendTplResult SendClassTplMsg(string openId, string tplId, object data, string appid = "", string url = "", string pagepath = "")
        {
            var access_token = GetPublicAccessToken();

            var accessTokenUrl = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=" + access_token;

            var requestData = new ClassTpl
            {
                touser = openId,
                template_id = tplId,
                url = url,
                miniprogram = new ClassTpl.Miniprogram()
                {
                    appid = appid,
                    pagepath = pagepath
                },
                data = data
            };

            try
            {
                using (var client = new WebClient())
                {
                    var returnText = client.UploadData(accessTokenUrl, System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(requestData)));
                    var responseText = System.Text.Encoding.UTF8.GetString(returnText);
                    var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(responseText);

                    return new SendTplResult { res = result, pushContent = responseText };
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when any UserOpenIds row exists for the user and app id. The stored OpenID
        /// is not compared.
        /// </summary>
        public bool IsFollowPublicNumber(string userId, string appId)
        {
            return DbHelper.CurrentDb.FirstOrDefault<UserOpenIds>("select * from UserOpenIds where UserId=@UserId and AppId=@AppId", new { UserId = userId, AppId = appId }) != null;
        }

        /// <summary>
        /// Flattens the pushed XML into properties. Any tag that is absent becomes an empty string.
        /// </summary>
        private class WxMsgEventModel
        {
            public long CreateTime { get; set; }
            public string Event { get; set; }
            public string FromUserName { get; set; }
            public string MsgType { get; set; }
            public string ToUserName { get; set; }
            public string EventKey { get; set; }
            public string Content { get; set; }

            public WxMsgEventModel(string xmlString)
            {
                var doc = new System.Xml.XmlDocument();
                // A null resolver stops DTDs and external entities from being fetched while the
                // XML loads.
                doc.XmlResolver = null;
                doc.LoadXml(xmlString);

                // CreateTime must be present and numeric, otherwise long.Parse throws and
                // ReceiveMsg fails before any branch runs.
                this.CreateTime = long.Parse(GetXmlText(doc, "CreateTime"));
                this.Event = GetXmlText(doc, "Event");
                this.FromUserName = GetXmlText(doc, "FromUserName");
                this.MsgType = GetXmlText(doc, "MsgType");
                this.ToUserName = GetXmlText(doc, "ToUserName");
                this.EventKey = GetXmlText(doc, "EventKey");
                this.Content = GetXmlText(doc, "Content");
            }

            /// <summary>
            /// Takes the first element with that name anywhere in the document, at any depth.
            /// </summary>
            public string GetXmlText(System.Xml.XmlDocument doc, string nodeName)
            {
                var nodes = doc.GetElementsByTagName(nodeName);
                if (nodes.Count <= 0)
                    return string.Empty;

                return nodes[0].InnerText.ToString();
            }
        }



        /// <summary>
        /// Returns true in every case. If a row already exists, a different OpenID for the same
        /// user and app is not stored.
        /// </summary>
        public bool BindPublicNumber(string userId, string appId, string openId)
        {
            if (IsFollowPublicNumber(userId, appId))
                return true;

            DbHelper.CurrentDb.Insert(new UserOpenIds() { AppId = appId, UserId = userId, OpenId = openId, CreateTime = DateTime.Now, Remark = string.Empty });
            return true;
        }

        /// <summary>
        /// Every worker and business row holding this OpenID is cleared. Shipper rows in
        /// UserOpenIds are not touched here.
        /// </summary>
        public void UnBindPublicNumber(string openId)
        {
            DbHelper.CurrentDb.Execute("update UserWorker set openid_wx='' where openid_wx=@openid_wx", new { openid_wx = openId });
            DbHelper.CurrentDb.Execute("update UserBusiness set openid_wx='' where openid_wx=@openid_wx", new { openid_wx = openId });
        }

        /// <summary>
        /// Property names are lower case so that, when serialized as is, they match the template
        /// API's JSON fields. color is never assigned here, so it goes out as null.
        /// </summary>
        private class Tpl
        {
            public string touser { get; set; }
            public string template_id { get; set; }
            public string url { get; set; }
            public Miniprogram miniprogram { get; set; }
            public Data data { get; set; }

            public class Miniprogram
            {
                public string appid { get; set; }
                public string pagepath { get; set; }
            }

            public class Data
            {
                public Msg first { get; set; }
                public Msg keyword1 { get; set; }
                public Msg keyword2 { get; set; }
                public Msg keyword3 { get; set; }
                public Msg keyword4 { get; set; }
                public Msg keyword5 { get; set; }
                public Msg remark { get; set; }

                public class Msg
                {
                    public string value { get; set; }
                    public string color { get; set; }
                }
            }
        }

        /// <summary>
        /// Same envelope as Tpl, but data is an arbitrary object, which lets callers use templates
        /// whose field names differ from first/keyword/remark.
        /// </summary>
        private class ClassTpl
        {
            public string touser { get; set; }
            public string template_id { get; set; }
            public string url { get; set; }
            public Miniprogram miniprogram { get; set; }
            public object data { get; set; }

            public class Miniprogram
            {
                public string appid { get; set; }
                public string pagepath { get; set; }
            }
        }


        /// <summary>
        /// 推送新订单信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="shipperId"></param>
        /// <param name="businessName"></param>
        /// <returns></returns>
        public bool PushTakingOrderMsg(string orderNo, string shipperId, string businessName)
        {
            // Looks up the shipper's OpenID for the shipper app id, and "top 1" picks one row if
            // several exist. A true result means a link was found, not that delivery worked,
            // because the send result is ignored.
            var open = DbHelper.CurrentDb.FirstOrDefault<UserOpenIds>("select top 1 * from UserOpenIds where UserId=@UserId and AppId=@AppId", new { UserId = shipperId, AppId = ConfigService.ShipperH5WxPay_APPID });
            if (open == null)
                return false;

            var data = new
            {
                thing_29 = new { value = orderNo },
                thing_1 = new { value = businessName }
            };
            // Tapping the message opens the given mini-program page, so url is left empty.
            SendClassTplMsg(open.OpenId, "YOUR_TAKING_ORDER_TEMPLATE_ID",
                    data,
                    url: string.Empty, appid: "YOUR_MINIPROGRAM_APPID", pagepath: "pages/move_wait_order/move_wait_order");
            return true;
        }

        /// <summary>
        /// 推送快递费用信息
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="shipperId"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool PushConfrimOrderAmountMsg(string orderNo, string shipperId, string amount)
        {
            // Same lookup as PushTakingOrderMsg. appid and pagepath keep their empty defaults, so
            // the message has no jump target.
            var open = DbHelper.CurrentDb.FirstOrDefault<UserOpenIds>("select top 1 * from UserOpenIds where UserId=@UserId and AppId=@AppId", new { UserId = shipperId, AppId = ConfigService.ShipperH5WxPay_APPID });
            if (open == null)
                return false;

            var data = new
            {
                character_string1 = new { value = orderNo },
                amount1 = new { value = amount }
            };
            SendClassTplMsg(open.OpenId, "YOUR_ORDER_AMOUNT_TEMPLATE_ID",
                    data);
            return true;
        }

        /// <summary>
        /// 推送合作提醒信息
        /// </summary>
        /// <param name="shipperId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool PushBusinessCooperationMsg(string shipperId, string name, string type, string guid)
        {
            // Same lookup pattern. Only first and keyword1 are filled, and the link carries the
            // guid.
            var open = DbHelper.CurrentDb.FirstOrDefault<UserOpenIds>("select top 1 * from UserOpenIds where UserId=@UserId and AppId=@AppId", new { UserId = shipperId, AppId = ConfigService.ShipperH5WxPay_APPID });
            if (open == null)
                return false;


            SendTplMsg(open.OpenId, "YOUR_NOTICE_TEMPLATE_ID",
                    firstValue: name,
                    keyword1Value: type,
                    url: $"https://mg.movehelp.example/html/BusinessCooperationInfo.html?guid={guid}");
            return true;
        }

        /// <summary>
        /// 推送异常日志信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool PushBigMoveLogMsg(string name, string type, string userId)
        {
            // The recipient is the shipper with a fixed phone number, not the userId argument.
            // userId only goes into the link.
            var shipper = DbHelper.CurrentDb.FirstOrDefault<Content.Model.UserShipper>("select Id,name from UserShipper where tel=@tel", new { tel = "13000000000" });
            if (shipper == null)
                return false;

            var new_userId = shipper.id;

            // The id is converted to a string because UserOpenIds.UserId is queried with string
            // values everywhere else.
            var open = DbHelper.CurrentDb.FirstOrDefault<UserOpenIds>("select top 1 * from UserOpenIds where UserId=@UserId and AppId=@AppId", new { UserId = new_userId.ToString(), AppId = ConfigService.ShipperH5WxPay_APPID });
            if (open == null)
                return false;


            SendTplMsg(open.OpenId, "YOUR_NOTICE_TEMPLATE_ID",
                    firstValue: name,
                    keyword1Value: type,
                    url: $"https://mg.movehelp.example/html/BigMoveLog.html?userId={userId}");
            return true;
        }

        /// <summary>
        /// 获取公众号消息列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="dataCount"></param>
        /// <returns></returns>
        public List<WxMessage> GetWxMessageList(int page, int limit, out int dataCount)
        {
            // The count covers the whole table for the pager and runs as a separate query, so it
            // can differ from the page if rows are inserted in between.
            dataCount = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [WxMessage]");

            // Page is 1-based and rows are newest first by Id. For example, page 3 with limit 20
            // gives Start 40, which returns rows 41–60. Page 0 would give a negative offset, which
            // SQL Server rejects.
            return DbHelper.CurrentDb.Fetch<WxMessage>($"select * from [WxMessage] order by Id desc Offset @Start Rows Fetch First @Limit Rows Only", new { Start = (page - 1) * limit, Limit = limit });
        }

        /// <summary>
        /// Sends the new-order template to the worker with a fixed phone number. The positional
        /// arguments fill first = content_1, keyword1 = content_2, keyword2 = content_3, keyword3 =
        /// content_4, keyword4 and keyword5 empty, and remark = content_5.
        /// </summary>
        public void test()
        {
            var openId = DbHelper.CurrentDb.ExecuteScalar<string>($"select openid_wx from UserWorker where tel='13000000001'");
            var model_content_1 = "搬运帮来单了";
            var model_content_2 = "135****1234";
            var model_content_3 = $"202507081234";
            var model_content_4 = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var model_content_5 = $"请尽快上线接单";

            SendTplMsg(openId, "YOUR_NEW_ORDER_TEMPLATE_ID",
                model_content_1,
                model_content_2,
                model_content_3,
                model_content_4,
                "",
                "",
                model_content_5, url: "");
        }
        /// <summary>
        /// res holds the parsed JSON reply and pushContent the raw text, so callers can log exactly
        /// what WeChat returned.
        /// </summary>
        public class SendTplResult
        {
            public Dictionary<string, object> res { get; set; }
            public string pushContent { get; set; }
        }
    }
}

/*
 * Sends text messages through a Top API SMS gateway, with one public static method for each kind
 * of message. Each method builds its own client from the three shared constants. It fills an
 * AlibabaAliqinFcSmsNumSendRequest with fixed extend, type and sign-name fields, plus a template
 * code and parameter table of its own, executes it once and reports the outcome as a bool. No
 * state is kept between calls apart from the constants, so the methods can be called in any order.
 * Only SendCode gives its caller a reason and writes to the log; the others turn every failure
 * into a bare false, whether it was thrown or reported.
 */
using System;
using Top.Api;
using Top.Api.Request;
using Top.Api.Response;
using WxPayAPI;

namespace Garletix.Common.Sms
{
    public static class Aliyu
    {
        /// <summary>
        /// AppKey, AppSecret and AliUrl are read by every send method each time it creates a
        /// DefaultTopClient, so changing one of them changes every message kind at once.
        /// </summary>
        public const string AppKey = "YOUR_APP_KEY";

        public const string AppSecret = "YOUR_APP_SECRET";

        public const string AliUrl = "https://gw.api.taobao.com/router/rest";


        /// <param name="mobiles"></param>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool SendCode(string mobiles, string code, out string msg)
        {
            // msg starts as the success text and is overwritten only on the failure paths below,
            // so a true return always leaves this text in place.
            msg = "发送成功";
            try
            {
                string SmsTemplateCode = "SMS_60030444";

                // A new client is created for each call; no connection or session object is kept
                // between sends.
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";
                // The template parameters are collected in a Hashtable and serialized by ToJson
                // into SmsParam; here the only key is code, holding the caller's value.
                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                ht["code"] = code;
                req.SmsParam = ht.ToJson();
                // The mobiles string goes into RecNum exactly as given; nothing here checks its
                // format.
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                // Anything thrown by Execute or by the setup above ends up in the catch at the
                // bottom, not in the null-Result branch.
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                // With no Result object, the raw Body is searched for one specific marker text,
                // and that choice picks which of two messages the caller gets.
                if (rsp.Result == null)
                {
                    if (rsp.Body.Contains("触发号码天级流控"))
                    {
                        msg = "号码超出当天最大发送量-40";
                    }
                    else
                    {
                        msg = "发送过于频繁";
                    }
                    // Both null-Result cases log the number and the full raw body before returning
                    // false.
                    Log.Error("SendCode", "验证码发送失败，手机号：" + mobiles + "，原因：" + rsp.Body);
                    return false;
                }

                // When a Result is present, its Success flag becomes the return value, and on
                // failure the gateway's own Msg replaces the success text.
                if (!rsp.Result.Success)
                {
                    msg = rsp.Result.Msg;
                }

                return rsp.Result.Success;
            }
            catch (Exception ex)
            {
                // An exception is logged with its message and stack trace, and msg is set to the
                // same text as the null-Result case without the marker, so msg alone cannot tell
                // these two outcomes apart.
                Log.Error("SendCode", "验证码发送异常，手机号：" + mobiles + "，原因：" + ex.Message + "，" + ex.StackTrace);
                msg = "发送过于频繁";
                return false;
            }
        }

        /// <summary>
        /// 信用卡还款短信
        /// </summary>
        /// <param name="mobiles"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static bool SendMsg1(string mobiles, string content)
        {
            try
            {
                string SmsTemplateCode = "SMS_38905003";
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                // The single key content carries the whole caller-supplied text as the only
                // template parameter.
                ht["content"] = content;
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                // Result is read without a null check, so a response without a Result throws here
                // and the catch turns it into false, with no log entry.
                return rsp.Result.Success;
            }
            catch
            {
                // Every exception is swallowed, and the caller sees only false, with no reason.
                return false;
            }
        }


        /// <summary>
        /// 通知员工账户已冻结
        /// </summary>
        /// <param name="mobiles"></param>
        /// <returns></returns>
        public static bool SendMsgRegOk(string mobiles)
        {
            try
            {
                string SmsTemplateCode = "SMS_469030126";
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                // The parameter table stays empty, so only the template code and the recipient
                // change the outgoing request.
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                return rsp.Result.Success;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Sends a template with no parameters; the flow is the same as SendMsgRegOk, and only the
        /// template code differs.
        /// </summary>
        public static bool SendMsgSnap(string mobiles)
        {
            try
            {
                string SmsTemplateCode = "SMS_189025798";
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                return rsp.Result.Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 消息提醒-支付宝转账
        /// </summary>
        /// <param name="mobiles"></param>
        /// <param name="username"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static bool SendMsg(string mobiles, string username, string amount)
        {
            try
            {
                string SmsTemplateCode = "SMS_100230028";
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                // username and amount are sent as the strings given; the amount is not formatted
                // or checked here.
                ht["username"] = username;
                ht["amount"] = amount;
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                return rsp.Result.Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 企业后台账户密码
        /// </summary>
        /// <param name="mobiles"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static bool SendMsgToEnterprise(string mobiles, string username, string password)
        {
            try
            {
                string SmsTemplateCode = "SMS_161890686";
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                // The username and password go into the template parameters as plain strings, so
                // both are part of the request body.
                ht["username"] = username;
                ht["password"] = password;
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                return rsp.Result.Success;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 消息提醒 -  司机被添加到黑名单之后的短信提醒
        /// </summary>
        /// <param name="mobiles"></param>
        /// <returns></returns>
        public static bool SendMsg(string mobiles)
        {
            try
            {
                // This one-argument overload shares its name with the three-argument SendMsg; the
                // number of arguments decides which template is sent.
                string SmsTemplateCode = "SMS_124325006";
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                return rsp.Result.Success;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Sends a template with no parameters, following the same steps as SendMsgRegOk.
        /// </summary>
        public static bool SendUnfreezeMsg(string mobiles)
        {
            try
            {
                string SmsTemplateCode = "SMS_133535017";
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                return rsp.Result.Success;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Sends a template with no parameters, following the same steps as SendMsgRegOk.
        /// </summary>
        public static bool SendEndorserMsg(string mobiles)
        {
            try
            {
                string SmsTemplateCode = "SMS_158941627";
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                return rsp.Result.Success;
            }
            catch
            {
                return false;
            }
        }


        public static bool SendWorkStationMsg(string mobiles, int type)
        {
            try
            {
                string SmsTemplateCode = string.Empty;
                // type picks one of three templates, for the values 1, 2 or 3. Any other value
                // leaves SmsTemplateCode as string.Empty, and the request is still built and
                // executed with it.
                switch (type)
                {
                    case 1:
                        SmsTemplateCode = "SMS_149415341";
                        break;
                    case 2:
                        SmsTemplateCode = "SMS_149420274";
                        break;
                    case 3:
                        SmsTemplateCode = "SMS_149420277";
                        break;
                }
                ITopClient client = new DefaultTopClient(AliUrl, AppKey, AppSecret);
                AlibabaAliqinFcSmsNumSendRequest req = new AlibabaAliqinFcSmsNumSendRequest();
                req.Extend = "123456";
                req.SmsType = "normal";
                req.SmsFreeSignName = "搬运帮";//搬运帮
                var ht = new System.Collections.Hashtable();
                req.SmsParam = ht.ToJson();
                req.RecNum = mobiles;
                req.SmsTemplateCode = SmsTemplateCode;
                AlibabaAliqinFcSmsNumSendResponse rsp = client.Execute(req);
                // Success is read as in the other send methods: a response without a Result throws
                // and becomes false in the catch.
                return rsp.Result.Success;
            }
            catch
            {
                return false;
            }
        }
    }
}

/*
 * Wraps the Alipay open-platform SDK for two apps: one shared by the owner and driver clients, and
 * one for workers. Each app has its own app ID, private key and platform public key. CreateClient
 * picks the credential set. UserInfoShare exchanges an auth code for an access token and then
 * fetches the user's profile. GetApiParameters builds the signed order string that an app client
 * hands to Alipay to pay, and Transfer pays an amount to an Alipay account. Every client uses JSON
 * format, RSA2 signing and UTF-8.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WxPayAPI;

namespace Garletix.Common.AliPay.app
{
    /// <summary>
    /// 支付宝APP接口：用户授权信息、APP支付、转账到支付宝账户
    /// </summary>
    public static class AliAppApiPlay
    {
        /// <summary>
        /// Gateway address used by both apps.
        /// </summary>
        private const string serverUrl = "https://openapi.alipay.com/gateway.do";
        //货主端、司机端应用
        private const string appId = "YOUR_ALIPAY_APP_ID";
        /// <summary>
        /// The SDK signs requests with this private key and checks gateway responses with
        /// alipayPublicKey.
        /// </summary>
        private const string privateKey = "YOUR_ALIPAY_APP_PRIVATE_KEY";
        private const string alipayPublicKey = "YOUR_ALIPAY_PUBLIC_KEY";
        //工人端应用
        private const string workerAppId = "YOUR_ALIPAY_WORKER_APP_ID";
        /// <summary>
        /// The worker app's key pair, used only when CreateClient is called with worker set to
        /// true.
        /// </summary>
        private const string workerPrivateKey = "YOUR_ALIPAY_WORKER_APP_PRIVATE_KEY";
        private const string workerAlipayPublicKey = "YOUR_ALIPAY_WORKER_PUBLIC_KEY";

        /// <summary>
        /// A new client is built on every call. worker chooses the worker app's credentials; the
        /// default is the owner/driver app.
        /// </summary>
        private static Aop.Api.DefaultAopClient CreateClient(bool worker = false)
        {
            return worker
                ? new Aop.Api.DefaultAopClient(serverUrl, workerAppId, workerPrivateKey, "json", "1.0", "RSA2", workerAlipayPublicKey, "utf-8", false)
                : new Aop.Api.DefaultAopClient(serverUrl, appId, privateKey, "json", "1.0", "RSA2", alipayPublicKey, "utf-8", false);
        }

        /// <summary>
        /// 用授权码换取token后获取支付宝用户信息，失败时返回null
        /// </summary>
        private static Aop.Api.Response.AlipayUserUserinfoShareResponse UserInfoShare(Aop.Api.DefaultAopClient aop, string alipayUserId, string authCode)
        {
            try
            {
                var request = new Aop.Api.Request.AlipaySystemOauthTokenRequest();
                request.GrantType = "authorization_code";
                request.Code = authCode;
                // The access token from this exchange authorizes the profile request below, so the
                // two calls must run in this order.
                var response = aop.Execute(request);
                var response2 = aop.Execute(new Aop.Api.Request.AlipayUserUserinfoShareRequest(), response.AccessToken);
                Log.Debug("AliAppApiPlay", "支付宝获取用户信息：" + alipayUserId + " " + response2.Body, "");
                return response2;
            }
            catch (Exception e)
            {
                // An exception from either call is logged and turned into null, so callers must
                // check for null before using the response.
                Log.Debug("AliAppApiPlay", "响应异常：" + e.Message, "");
                return null;
            }
        }

        /// <summary>
        /// 获取支付宝用户信息（货主端、司机端）
        /// </summary>
        /// <param name="alipayUserId">支付宝用户ID</param>
        /// <param name="authCode">授权码</param>
        /// <param name="userType">用户类型</param>
        public static Aop.Api.Response.AlipayUserUserinfoShareResponse AlipayUserInfoShare(string alipayUserId, string authCode, int userType = 0)
        {
            // Always uses the owner/driver app credentials.
            return UserInfoShare(CreateClient(), alipayUserId, authCode);
        }

        /// <summary>
        /// 获取支付宝用户信息（工人端）
        /// </summary>
        public static Aop.Api.Response.AlipayUserUserinfoShareResponse AlipayWorkerInfoShare(string alipayUserId, string authCode)
        {
            // Same flow as AlipayUserInfoShare, but signed with the worker app's credentials.
            return UserInfoShare(CreateClient(true), alipayUserId, authCode);
        }

        /// <summary>
        /// APP支付下单，返回给客户端调起支付的参数串
        /// </summary>
        /// <param name="orderNo">订单号</param>
        /// <param name="amount">金额（元）</param>
        /// <param name="notifyUrl">异步通知地址</param>
        /// <param name="body">商品描述</param>
        public static string GetApiParameters(string orderNo, decimal amount, string notifyUrl, string body)
        {
            var request = new Aop.Api.Request.AlipayTradeAppPayRequest();
            request.SetNotifyUrl(notifyUrl);
            // amount is serialized as a JSON number in yuan, and body fills both body and subject.
            // timeout_express 30m lets the order expire if it is unpaid after 30 minutes.
            request.BizContent = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "body", body },
                { "subject", body },
                { "out_trade_no", orderNo },
                { "timeout_express", "30m" },
                { "total_amount", amount },
                { "product_code", "QUICK_MSECURITY_PAY" }
            });
            // SdkExecute returns the signed order string in Body, and the app client passes that
            // string to Alipay.
            return CreateClient().SdkExecute(request).Body;
        }

        /// <summary>
        /// 单笔转账到支付宝账户
        /// </summary>
        /// <param name="payeeAccount">收款支付宝账号</param>
        /// <param name="payeeRealName">收款人真实姓名</param>
        /// <param name="amount">金额（元）</param>
        /// <param name="payerShowName">付款方显示名称</param>
        /// <param name="remark">转账备注</param>
        public static Aop.Api.Response.AlipayFundTransUniTransferResponse Transfer(string payeeAccount, string payeeRealName, decimal amount, string payerShowName, string remark)
        {
            var request = new Aop.Api.Request.AlipayFundTransUniTransferRequest();
            request.BizContent = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "out_biz_no", Utils.GetOrderNumber() },
                { "trans_amount", amount },
                { "product_code", "TRANS_ACCOUNT_NO_PWD" },
                { "biz_scene", "DIRECT_TRANSFER" },
                { "order_title", payerShowName },
                { "payee_info", new Dictionary<string, object> { { "identity", payeeAccount }, { "identity_type", "ALIPAY_LOGON_ID" }, { "name", payeeRealName } } },
                { "remark", remark }
            });
            // The response is logged and returned without checking its result code, so callers
            // must inspect it to learn whether the transfer succeeded.
            var response = CreateClient().Execute(request);
            Log.Debug("AliAppApiPlay", "支付宝转账：" + payeeAccount + " " + amount + " " + response.Body, "");
            return response;
        }
    }
}

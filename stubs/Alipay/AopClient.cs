// Stands in for the Alipay open-platform SDK (Aop.Api, Aop.Api.Request, Aop.Api.Response): no Alipay
// gateway is reachable here. Each call is written to the outbox (alipay.log) and refused: login
// (token, user info) gives no user, a trade is not created and not paid, a transfer is not made.
using System;
using System.Web;
using Garletix.Stubs;
using Newtonsoft.Json;

namespace Aop.Api
{
    public abstract class AopResponse
    {
        public string Code { get; set; }
        public string Msg { get; set; }
        public string SubCode { get; set; }
        public string SubMsg { get; set; }
        public string Body { get; set; }
        public bool IsError { get; set; }
    }

    public interface IAopRequest<T> where T : AopResponse
    {
        string GetApiName();
    }

    public class DefaultAopClient
    {
        private const string Refused = "本地替身：支付宝不可用，未受理";
        private readonly string serverUrl;
        private readonly string appId;

        public DefaultAopClient(string serverUrl, string appId, string privateKey, string format, string version, string signType, string alipayPublicKey, string charset, bool keysFromFile)
        {
            this.serverUrl = serverUrl;
            this.appId = appId;
        }

        public T Execute<T>(IAopRequest<T> request) where T : AopResponse, new()
        {
            return Execute(request, null);
        }

        public T Execute<T>(IAopRequest<T> request, string accessToken) where T : AopResponse, new()
        {
            Outbox.Append("alipay", serverUrl + "\t" + appId + "\t" + request.GetApiName() + "\t" + JsonConvert.SerializeObject(request));
            var response = new T { IsError = true, SubMsg = Refused };
            response.Body = JsonConvert.SerializeObject(new { sub_msg = response.SubMsg });
            return response;
        }

        /// <summary>The page that the browser would be sent to pay on: here it only says that nothing is paid.</summary>
        public T pageExecute<T>(IAopRequest<T> request) where T : AopResponse, new()
        {
            Outbox.Append("alipay", serverUrl + "\t" + appId + "\t" + request.GetApiName() + "\t" + JsonConvert.SerializeObject(request));
            var response = new T { IsError = true, SubMsg = Refused + "，订单未支付" };
            response.Body = "<div>" + HttpUtility.HtmlEncode(response.SubMsg) + "</div>";
            return response;
        }
    }
}

namespace Aop.Api.Response
{
    public class AlipaySystemOauthTokenResponse : AopResponse
    {
        public string AccessToken { get; set; }
        public string UserId { get; set; }
    }

    public class AlipayUserUserinfoShareResponse : AopResponse
    {
        public string AlipayUserId { get; set; }
        public string Avatar { get; set; }
        public string City { get; set; }
        public string Gender { get; set; }
        public string IsCertified { get; set; }
        public string IsStudentCertified { get; set; }
        public string NickName { get; set; }
        public string Province { get; set; }
        public string UserTypeValue { get; set; }
        public string UserStatus { get; set; }
    }

    public class AlipayTradeWapPayResponse : AopResponse
    {
    }

    public class AlipayTradeCreateResponse : AopResponse
    {
    }

    public class AlipayFundTransUniTransferResponse : AopResponse
    {
        public string OrderId { get; set; }
        public string OutBizNo { get; set; }
    }
}

namespace Aop.Api.Request
{
    using Aop.Api.Response;

    public class AlipaySystemOauthTokenRequest : IAopRequest<AlipaySystemOauthTokenResponse>
    {
        public string GrantType { get; set; }
        public string Code { get; set; }
        public string GetApiName() { return "alipay.system.oauth.token"; }
    }

    public class AlipayUserUserinfoShareRequest : IAopRequest<AlipayUserUserinfoShareResponse>
    {
        public string GetApiName() { return "alipay.user.userinfo.share"; }
    }

    public abstract class AopTradeRequest
    {
        public string BizContent { get; set; }
        public string NotifyUrl { get; private set; }
        public string ReturnUrl { get; private set; }
        public void SetNotifyUrl(string notifyUrl) { NotifyUrl = notifyUrl; }
        public void SetReturnUrl(string returnUrl) { ReturnUrl = returnUrl; }
    }

    public class AlipayTradeWapPayRequest : AopTradeRequest, IAopRequest<AlipayTradeWapPayResponse>
    {
        public string GetApiName() { return "alipay.trade.wap.pay"; }
    }

    public class AlipayTradeCreateRequest : AopTradeRequest, IAopRequest<AlipayTradeCreateResponse>
    {
        public string GetApiName() { return "alipay.trade.create"; }
    }
}

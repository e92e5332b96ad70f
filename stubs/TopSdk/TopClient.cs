// Stands in for the Top SDK (Top.Api, Top.Api.Request, Top.Api.Response) as used to send SMS: the message
// that would be sent (numbers, sign name, template code and its values) is appended to the outbox
// (sms.log), where a person reads it, and the send is answered as accepted.
using Garletix.Stubs;
using Top.Api.Request;
using Top.Api.Response;

namespace Top.Api
{
    public interface ITopClient
    {
        AlibabaAliqinFcSmsNumSendResponse Execute(AlibabaAliqinFcSmsNumSendRequest request);
    }

    public class DefaultTopClient : ITopClient
    {
        public DefaultTopClient(string serverUrl, string appKey, string appSecret) { }

        public AlibabaAliqinFcSmsNumSendResponse Execute(AlibabaAliqinFcSmsNumSendRequest request)
        {
            Outbox.Append("sms", request.RecNum + "\t【" + request.SmsFreeSignName + "】\t" + request.SmsTemplateCode + "\t" + request.SmsParam);
            return new AlibabaAliqinFcSmsNumSendResponse { Result = new AlibabaAliqinFcSmsNumSendResponse.SendResult { Success = true } };
        }
    }
}

namespace Top.Api.Request
{
    public class AlibabaAliqinFcSmsNumSendRequest
    {
        public string Extend { get; set; }
        public string SmsType { get; set; }
        public string SmsFreeSignName { get; set; }
        public string SmsParam { get; set; }
        public string RecNum { get; set; }
        public string SmsTemplateCode { get; set; }
    }
}

namespace Top.Api.Response
{
    public class AlibabaAliqinFcSmsNumSendResponse
    {
        /// <summary>Error text of the gateway when there is no Result.</summary>
        public string Body { get; set; }
        public SendResult Result { get; set; }

        public class SendResult
        {
            public bool Success { get; set; }
            public string Msg { get; set; }
        }
    }
}

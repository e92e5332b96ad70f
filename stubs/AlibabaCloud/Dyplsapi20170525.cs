// Stands in for the number-privacy client of the Alibaba Cloud SDK (AlibabaCloud.SDK.Dyplsapi20170525 and
// its .Models): each call is written to the outbox (aliyun.log). No identity check can be made here, so an
// identity report (CreatePhoneNoAReport) is answered refused. The upload form for identity photos is not
// handed out here (no outside storage): its Host, Policy and Signature stay empty.
using System;
using AlibabaCloud.OpenApiClient.Models;
using AlibabaCloud.SDK.Dyplsapi20170525.Models;
using AlibabaCloud.TeaUtil.Models;
using Garletix.Stubs;

namespace AlibabaCloud.SDK.Dyplsapi20170525.Models
{
    public class GetDyplsOSSInfoForUploadFileRequest
    {
        public string BizType { get; set; }
    }

    public class GetDyplsOSSInfoForUploadFileResponse
    {
        public int? StatusCode { get; set; }
        public GetDyplsOSSInfoForUploadFileResponseBody Body { get; set; }
    }

    public class GetDyplsOSSInfoForUploadFileResponseBody
    {
        public string Code { get; set; }
        public GetDyplsOSSInfoForUploadFileResponseBodyData Data { get; set; }

        public class GetDyplsOSSInfoForUploadFileResponseBodyData
        {
            public string AccessKeyId { get; set; }
            public string Host { get; set; }
            public string Policy { get; set; }
            public string Signature { get; set; }
            public string StartPath { get; set; }
        }
    }

    public class CreatePhoneNoAReportRequest
    {
        public string CustName { get; set; }
        public string PhoneNoA { get; set; }
        public long? ANoWhiteGroupId { get; set; }
        public long? DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string IdCardAlivePhoto { get; set; }
    }

    public class CreatePhoneNoAReportResponse
    {
        public int? StatusCode { get; set; }
        public CreatePhoneNoAReportResponseBody Body { get; set; }
    }

    public class CreatePhoneNoAReportResponseBody
    {
        public string Code { get; set; }
        public bool? Success { get; set; }
    }
}

namespace AlibabaCloud.SDK.Dyplsapi20170525
{
    public class Client
    {
        private readonly Config config;

        public Client(Config config)
        {
            this.config = config;
        }

        /// <summary>
        /// The runtime options are not used here, whereas the SDK client applies them (timeouts,
        /// retries) to its HTTP call; this stub makes no call at all.
        /// </summary>
        public GetDyplsOSSInfoForUploadFileResponse GetDyplsOSSInfoForUploadFileWithOptions(GetDyplsOSSInfoForUploadFileRequest request, RuntimeOptions runtime)
        {
            Outbox.Append("aliyun", config.Endpoint + "\tGetDyplsOSSInfoForUploadFile\tBizType=" + request.BizType);
            // StatusCode is fixed at 200 here; the SDK reports the HTTP status of the service's
            // actual reply.
            return new GetDyplsOSSInfoForUploadFileResponse
            {
                StatusCode = 200,
                Body = new GetDyplsOSSInfoForUploadFileResponseBody
                {
                    Code = "OK",
                    Data = new GetDyplsOSSInfoForUploadFileResponseBody.GetDyplsOSSInfoForUploadFileResponseBodyData { AccessKeyId = config.AccessKeyId, StartPath = request.BizType }
                }
            };
        }

        public CreatePhoneNoAReportResponse CreatePhoneNoAReportWithOptions(CreatePhoneNoAReportRequest request, RuntimeOptions runtime)
        {
            Outbox.Append("aliyun", config.Endpoint + "\tCreatePhoneNoAReport\tPhoneNoA=" + request.PhoneNoA + "&CustName=" + request.CustName
                + "&ANoWhiteGroupId=" + request.ANoWhiteGroupId + "&DocumentType=" + request.DocumentType + "&DocumentNumber=" + request.DocumentNumber
                + "&IdCardAlivePhoto=" + request.IdCardAlivePhoto);
            return new CreatePhoneNoAReportResponse
            {
                StatusCode = 200,
                Body = new CreatePhoneNoAReportResponseBody { Code = "Refused", Success = false }
            };
        }
    }
}

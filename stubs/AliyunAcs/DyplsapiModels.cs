// Stands in for the number-privacy models of the Aliyun core SDK (Aliyun.Acs.Dyplsapi.Model.V20170525):
// the answers of binding and of a recording's download address, with the fields that callers read.
namespace Aliyun.Acs.Dyplsapi.Model.V20170525
{
    public class BindAxbResponse
    {
        public string RequestId { get; set; }
        public string Code { get; set; }
        public SecretBind SecretBindDTO { get; set; }

        public class SecretBind
        {
            public string SubsId { get; set; }
            public string SecretNo { get; set; }
        }
    }

    public class QueryRecordFileDownloadUrlResponse
    {
        public string RequestId { get; set; }
        public string Code { get; set; }
        public string DownloadUrl { get; set; }
    }
}

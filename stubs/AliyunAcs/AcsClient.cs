// Stands in for the Aliyun core SDK (Aliyun.Acs.Core, .Http, .Profile, .Exceptions): a CommonRequest is
// written to the outbox (aliyun.log) instead of being sent. The only action the callers send is GetMobile
// (one-click login: the carrier number behind a token). No carrier is reachable here to resolve a token,
// so the call ends in ClientException, which the callers report as a failed login.
using System;
using System.Collections.Generic;
using System.Linq;
using Aliyun.Acs.Core.Exceptions;
using Aliyun.Acs.Core.Http;
using Aliyun.Acs.Core.Profile;
using Garletix.Stubs;

namespace Aliyun.Acs.Core.Profile
{
    public interface IClientProfile
    {
        string RegionId { get; }
    }

    public class DefaultProfile : IClientProfile
    {
        public string RegionId { get; private set; }

        public static DefaultProfile GetProfile(string regionId, string accessKeyId, string secret)
        {
            return new DefaultProfile { RegionId = regionId };
        }
    }
}

namespace Aliyun.Acs.Core.Http
{
    public enum MethodType { POST }

    public enum ProtocolType { HTTPS }

    public class HttpResponse
    {
        public byte[] Content { get; set; }
    }
}

namespace Aliyun.Acs.Core.Exceptions
{
    public class ClientException : Exception
    {
        public ClientException(string message) : base(message) { }
    }

    public class ServerException : Exception
    {
        public ServerException(string message) : base(message) { }
    }
}

namespace Aliyun.Acs.Core
{
    public class CommonRequest
    {
        public MethodType Method { get; set; }
        public string Domain { get; set; }
        public string Version { get; set; }
        public string Action { get; set; }
        public ProtocolType Protocol { get; set; }
        public Dictionary<string, string> QueryParameters { get; } = new Dictionary<string, string>();

        public void AddQueryParameters(string key, string value)
        {
            QueryParameters[key] = value;
        }
    }

    public class CommonResponse
    {
        public HttpResponse HttpResponse { get; set; }
    }

    public class DefaultAcsClient
    {
        private readonly IClientProfile profile;

        public DefaultAcsClient(IClientProfile profile)
        {
            this.profile = profile;
        }

        public CommonResponse GetCommonResponse(CommonRequest request)
        {
            Outbox.Append("aliyun", request.Domain + "\t" + request.Action + "\t" + request.Version + "\t" + profile.RegionId + "\t"
                + string.Join("&", request.QueryParameters.Select(p => p.Key + "=" + p.Value)));
            throw new ClientException(request.Action + "：本地替身不能连到运营商，无法由令牌得出手机号");
        }
    }
}

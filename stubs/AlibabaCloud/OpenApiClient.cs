// Stands in for the Alibaba Cloud OpenAPI client (AlibabaCloud.OpenApiClient, .OpenApiClient.Models,
// AlibabaCloud.OpenApiUtil, AlibabaCloud.TeaUtil.Models, Tea) as the number-privacy calls use it: each call
// is written to the outbox (aliyun.log). A BindAxb is accepted and its answer carries a new binding id
// (SubsId), kept while the process runs; no pool of privacy numbers is here, so the number handed out
// (SecretNo) is PhoneNoB itself, the number that the caller A reaches. UpdateSubscription of a kept SubsId
// is accepted, UnbindSubscription of one is accepted and forgets it; a SubsId that no BindAxb gave (or that
// was unbound) is answered with an error code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlibabaCloud.OpenApiClient.Models;
using Garletix.Stubs;

namespace AlibabaCloud.OpenApiClient.Models
{
    public class Config
    {
        public string AccessKeyId { get; set; }
        public string AccessKeySecret { get; set; }
        public string Endpoint { get; set; }
    }

    public class Params
    {
        public string Action { get; set; }
        public string Version { get; set; }
        public string Protocol { get; set; }
        public string Method { get; set; }
        public string AuthType { get; set; }
        public string Style { get; set; }
        public string Pathname { get; set; }
        public string ReqBodyType { get; set; }
        public string BodyType { get; set; }
    }

    public class OpenApiRequest
    {
        public Dictionary<string, string> Query { get; set; }
    }
}

namespace AlibabaCloud.TeaUtil.Models
{
    public class RuntimeOptions
    {
    }
}

namespace AlibabaCloud.OpenApiUtil
{
    public static class Client
    {
        /// <summary>Request values as query strings.</summary>
        public static Dictionary<string, string> Query(Dictionary<string, object> values)
        {
            return values.Where(p => p.Value != null).ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        }
    }
}

namespace AlibabaCloud.OpenApiClient
{
    public class Client
    {
        /// <summary>Bindings handed out by BindAxb while the process runs: SubsId → SecretNo.</summary>
        private static readonly ConcurrentDictionary<string, string> bindings = new ConcurrentDictionary<string, string>();
        private readonly Config config;

        public Client(Config config)
        {
            this.config = config;
        }

        /// <summary>Returns { "body": answer } as the callers read it.</summary>
        public Dictionary<string, object> CallApi(Params params_, OpenApiRequest request, AlibabaCloud.TeaUtil.Models.RuntimeOptions runtime)
        {
            var query = request.Query ?? new Dictionary<string, string>();
            Outbox.Append("aliyun", config.Endpoint + "\t" + params_.Action + "\t" + params_.Version + "\t" + string.Join("&", query.Select(p => p.Key + "=" + p.Value)));
            var body = new Dictionary<string, object> { { "Code", "OK" } };
            string subsId;
            if (params_.Action == "BindAxb")
            {
                string phoneNoB;
                query.TryGetValue("PhoneNoB", out phoneNoB);
                subsId = Guid.NewGuid().ToString("N");
                bindings[subsId] = phoneNoB;
                body["SecretBindDTO"] = new Dictionary<string, object>
                {
                    { "SubsId", subsId },
                    { "SecretNo", phoneNoB },
                    { "Extension", "" }
                };
            }
            else if (!query.TryGetValue("SubsId", out subsId)
                || !(params_.Action == "UnbindSubscription" ? bindings.TryRemove(subsId, out _) : bindings.ContainsKey(subsId)))
            {
                body["Code"] = "SubsIdNotFound";
                body["Message"] = "no binding with this SubsId";
            }
            return new Dictionary<string, object> { { "body", body } };
        }
    }
}

namespace Tea
{
    public class TeaException : Exception
    {
        public TeaException(Dictionary<string, object> map) : base(map != null && map.ContainsKey("message") ? Convert.ToString(map["message"]) : null)
        {
        }
    }
}

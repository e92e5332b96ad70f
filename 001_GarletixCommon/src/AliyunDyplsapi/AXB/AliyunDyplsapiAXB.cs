/*
 * Calls Alibaba Cloud's number privacy service to bind two phones, A and B, to a middle number X;
 * to check, extend or release such a binding; and to fetch call-recording download URLs. Every
 * action goes through Call, which sends an HTTPS POST CommonRequest with the action name and the
 * non-empty parameters and returns the raw JSON. Callers either deserialize that JSON into SDK
 * response types or test its Code with IsOK. The subscription ID returned by BindAxb is what the
 * query, update and unbind methods need afterwards.
 */
using System.Collections.Generic;
using System.Text;
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Http;
using Aliyun.Acs.Core.Profile;
using Aliyun.Acs.Dyplsapi.Model.V20170525;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WxPayAPI;

namespace Garletix.Common.AliyunDyplsapi.AXB
{
    /// <summary>
    /// 阿里云号码隐私保护：AXB绑定、查询、续期、解绑，通话录音下载地址
    /// </summary>
    public class AliyunDyplsapiAXB
    {
        private const string accessKeyId = "YOUR_ACCESS_KEY_ID";
        private const string accessKeySecret = "YOUR_ACCESS_KEY_SECRET";
        /// <summary>
        /// The pool used by queryRecordFileDownloadUrl; the other methods take the pool key as an
        /// argument.
        /// </summary>
        private const string defaultPoolKey = "YOUR_POOL_KEY";

        /// <summary>
        /// 调用号码隐私保护接口，返回应答JSON
        /// </summary>
        private string Call(string action, Dictionary<string, string> parameters)
        {
            // A new profile and client are built per call, for region cn-hangzhou, with the fixed
            // access key pair.
            IClientProfile profile = DefaultProfile.GetProfile("cn-hangzhou", accessKeyId, accessKeySecret);
            DefaultAcsClient client = new DefaultAcsClient(profile);
            CommonRequest request = new CommonRequest();
            request.Method = MethodType.POST;
            request.Domain = "dyplsapi.aliyuncs.com";
            request.Version = "2017-05-25";
            request.Action = action;
            request.Protocol = ProtocolType.HTTPS;
            foreach (var item in parameters)
            {
                // Null or empty values are left out instead of being sent empty, so optional
                // arguments such as phoneNoX or expectCity can be passed as null.
                if (!string.IsNullOrEmpty(item.Value))
                {
                    request.AddQueryParameters(item.Key, item.Value);
                }
            }
            CommonResponse response = client.GetCommonResponse(request);
            // The body is decoded as UTF-8 and logged in full under the Dypl category before it is
            // returned.
            string result = Encoding.UTF8.GetString(response.HttpResponse.Content);
            Log.Debug("AliyunDyplsapiAXB", action + "：" + result, "Dypl");
            return result;
        }

        private bool IsOK(string result)
        {
            // Returns true only when Code is exactly OK. A body without Code gives false, and a
            // body that is not JSON makes Parse throw.
            return (string)JObject.Parse(result)["Code"] == "OK";
        }

        /// <summary>
        /// 绑定AXB：A和B通过X互相呼叫
        /// </summary>
        /// <param name="poolKey">号池Key</param>
        /// <param name="phoneNoA">A号码</param>
        /// <param name="phoneNoB">B号码</param>
        /// <param name="phoneNoX">指定的X号码</param>
        /// <param name="expectCity">期望X号码归属城市</param>
        /// <param name="outId">外部ID（订单号）</param>
        /// <param name="expiration">过期时间 yyyy-MM-dd HH:mm:ss</param>
        public BindAxbResponse BindAxb(string poolKey, string phoneNoA, string phoneNoB, string phoneNoX, string expectCity, string outId, string expiration)
        {
            string result = Call("BindAxb", new Dictionary<string, string>
            {
                { "PoolKey", poolKey }, { "PhoneNoA", phoneNoA }, { "PhoneNoB", phoneNoB }, { "PhoneNoX", phoneNoX },
                { "ExpectCity", expectCity }, { "OutId", outId }, { "Expiration", expiration }, { "IsRecordingEnabled", "true" }
            });
            return JsonConvert.DeserializeObject<BindAxbResponse>(result);
        }

        /// <summary>
        /// 绑定关系是否仍然有效
        /// </summary>
        public bool QuerySubscriptionDetail(string poolKey, string phoneNoX, string subsId)
        {
            string result = Call("QuerySubscriptionDetail", new Dictionary<string, string> { { "PoolKey", poolKey }, { "PhoneNoX", phoneNoX }, { "SubsId", subsId } });
            var detail = JObject.Parse(result)["SecretBindDetailDTO"];
            // The binding counts as valid only if Code is OK, the detail object exists and its
            // Status is 1. A missing Status converts to null, which gives false.
            return IsOK(result) && detail != null && (int?)detail["Status"] == 1;
        }

        /// <summary>
        /// 延长绑定关系的过期时间
        /// </summary>
        public bool UpdateSubscription(string poolKey, string phoneNoX, string subsId, string expiration)
        {
            // OperateType updateExpire limits the change to the expiration time.
            return IsOK(Call("UpdateSubscription", new Dictionary<string, string>
            {
                { "PoolKey", poolKey }, { "PhoneNoX", phoneNoX }, { "SubsId", subsId }, { "OperateType", "updateExpire" }, { "Expiration", expiration }
            }));
        }

        /// <summary>
        /// 解除绑定
        /// </summary>
        public bool UnBind(string poolKey, string subsId, string secretNo)
        {
            // secretNo is the binding's X number.
            return IsOK(Call("UnbindSubscription", new Dictionary<string, string> { { "PoolKey", poolKey }, { "SubsId", subsId }, { "SecretNo", secretNo } }));
        }

        /// <summary>
        /// 获取通话录音下载地址
        /// </summary>
        /// <param name="callId">通话ID</param>
        /// <param name="callTime">通话时间 yyyy-MM-dd HH:mm:ss</param>
        public QueryRecordFileDownloadUrlResponse queryRecordFileDownloadUrl(string callId, string callTime)
        {
            // Always queries the default pool, whatever pool the binding was made in.
            string result = Call("QueryRecordFileDownloadUrl", new Dictionary<string, string> { { "PoolKey", defaultPoolKey }, { "CallId", callId }, { "CallTime", callTime } });
            return JsonConvert.DeserializeObject<QueryRecordFileDownloadUrlResponse>(result);
        }
    }
}

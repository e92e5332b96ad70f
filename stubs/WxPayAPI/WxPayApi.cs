// Stands in for the WeChat Pay SDK's server calls (WxPayAPI.WxPayApi): no payment server is reachable here.
// Each call is written to the outbox (wxpay.log) and refused: an order is not placed (no prepay_id, no
// code_url), a transfer is not made (result_code FAIL with err_code_des).
using System;
using Garletix.Stubs;

namespace WxPayAPI
{
    public class WxPayApi
    {
        internal const string Refused = "本地替身：微信支付不可用，未受理";

        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public static string GenerateTimeStamp()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
        }

        /// <summary>32 random hex characters.</summary>
        public static string GenerateNonceStr()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>统一下单</summary>
        public static WxPayData UnifiedOrder(WxPayData inputObj, WxPayConfig config)
        {
            return Refuse("unifiedorder", inputObj, config);
        }

        /// <summary>企业付款（转账）</summary>
        public static WxPayData Transfers(WxPayData inputObj, WxPayConfig config)
        {
            return Refuse("transfers", inputObj, config);
        }

        private static WxPayData Refuse(string call, WxPayData inputObj, WxPayConfig config)
        {
            Outbox.Append("wxpay", call + "\t" + config.AppId + "\t" + config.MchId + "\t" + config.NotifyUrl + "\t" + inputObj.ToJson());
            var result = new WxPayData();
            result.SetValue("result_code", "FAIL");
            result.SetValue("err_code_des", Refused);
            return result;
        }
    }
}

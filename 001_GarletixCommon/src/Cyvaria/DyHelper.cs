/*
 * Requests a refund from the Douyin secured-payment API. ReFund builds the request from the app
 * settings DyAppId and DySalt plus the order data, signs it with Sign, and posts it as JSON to
 * RefundUrl. It then maps the reply's err_no and err_tips into a ReFundResult. Missing settings
 * fall back to empty strings, and a failed HTTP call throws from UploadString instead of returning
 * a result.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WxPayAPI;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 抖音担保支付：退款
    /// </summary>
    public class DyHelper
    {
        /// <summary>
        /// 退款接口地址，取appSettings的DyRefundUrl
        /// </summary>
        private static string RefundUrl
        {
            // Falls back to the fixed refund endpoint when the setting is missing.
            get { return ConfigurationManager.AppSettings["DyRefundUrl"] ?? "https://developer.toutiao.com/api/apps/ecpay/v1/create_refund"; }
        }

        /// <summary>
        /// 退款结果
        /// </summary>
        public class ReFundResult
        {
            /// <summary>
            /// 是否退款成功
            /// </summary>
            public bool state { get; set; }
            /// <summary>
            /// The reply's err_tips, or null when the reply has none.
            /// </summary>
            public string msg { get; set; }
        }

        /// <summary>
        /// 申请退款
        /// </summary>
        /// <param name="transactionNo">支付流水号（作退款单号）</param>
        /// <param name="outNo">商户支付单号</param>
        /// <param name="amount">退款金额（分）</param>
        /// <param name="reason">退款原因</param>
        /// <param name="orderNo">订单号</param>
        /// <param name="notifyUrl">退款结果通知地址</param>
        public ReFundResult ReFund(string transactionNo, string outNo, int amount, string reason, string orderNo, string notifyUrl)
        {
            // amount is in fen, e.g. 1250 for 12.50 yuan. transactionNo is sent as the refund
            // number.
            var request = new Dictionary<string, object>
            {
                { "app_id", ConfigurationManager.AppSettings["DyAppId"] ?? "" },
                { "out_order_no", outNo },
                { "out_refund_no", transactionNo },
                { "reason", reason },
                { "refund_amount", amount },
                { "cp_extra", orderNo },
                { "notify_url", notifyUrl },
            };
            // The signature must be computed after every other field is set, because Sign reads
            // the values from request at this moment.
            request["sign"] = Sign(request, ConfigurationManager.AppSettings["DySalt"] ?? "");
            string answer;
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json;charset=utf-8";
                answer = client.UploadString(RefundUrl, "POST", JsonConvert.SerializeObject(request));
            }
            var reply = JObject.Parse(answer);
            // state is true only when err_no is present and equal to 0; a missing err_no converts
            // to null, which gives false.
            var result = new ReFundResult { state = (int?)reply["err_no"] == 0, msg = (string)reply["err_tips"] };
            // Logs the raw reply together with all the identifiers, whether the refund succeeded
            // or not.
            Log.Info("DyHelper", "抖音退款：" + orderNo + " " + outNo + " " + transactionNo + " " + amount + "分 " + reason + "：" + answer, "");
            return result;
        }

        /// <summary>
        /// 签名：除app_id、thirdparty_id、other_settle_params、sign外的非空参数值加上SALT，按字符串排序后以&amp;连接，取MD5（小写十六进制）
        /// </summary>
        private static string Sign(Dictionary<string, object> request, string salt)
        {
            // Only values are signed, not keys. Values that are null or empty are skipped, and the
            // rest are trimmed before sorting.
            var skip = new[] { "app_id", "thirdparty_id", "other_settle_params", "sign" };
            var values = request.Where(p => !skip.Contains(p.Key) && !string.IsNullOrEmpty(Convert.ToString(p.Value)))
                .Select(p => Convert.ToString(p.Value).Trim()).Concat(new[] { salt }).OrderBy(v => v, StringComparer.Ordinal);
            using (var md5 = MD5.Create())
            {
                // Each hash byte becomes two lowercase hex digits, so the result is always 32
                // characters.
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(string.Join("&", values))).Select(b => b.ToString("x2")));
            }
        }
    }
}

/*
 * Builds the order parameters for a Baidu mini-program cashier call and checks signatures on data
 * sent back. GetBaiduMiniProgramPayConfig puts appKey, dealId, tpOrderId and totalAmount into a
 * sorted map and signs them through genSignWithRsa with the merchant private key. It then adds the
 * signature, a JSON bizInfo block repeating those fields, the result URL and a title. verify
 * filters and joins the received fields and checks them against the platform public key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Common.AliPay;

namespace Garletix.Common.BaiduMiniProgram
{
    public class BaiduMiniProgramPayHelper
    {
        public SortedDictionary<string, object> GetBaiduMiniProgramPayConfig(string payNo, decimal fee, string notiflyurl)
        {
            SortedDictionary<string, object> dic = new SortedDictionary<string, object>();
            // Converts yuan to fen with Math.Round's default to-even rounding: 12.345 gives
            // 1234.5, which rounds to 1234, and 0.125 gives 12.5, which rounds to 12.
            int feenum = Convert.ToInt32(Math.Round(fee * 100, 0));
            dic.Add("appKey", BaiduMiniProgramPayConfig.APP_KEY);
            dic.Add("dealId", BaiduMiniProgramPayConfig.DEAL_ID);
            dic.Add("tpOrderId", payNo);

            dic.Add("totalAmount", feenum);

            // The signature covers only the four fields added so far, in key order; the fields
            // added after it fall outside the signature.
            string rsaSign = genSignWithRsa(dic, BaiduMiniProgramPayConfig.Private_KEY);
            dic.Add("rsaSign", rsaSign);
            Dictionary<string, dynamic> dicData = new Dictionary<string, dynamic>();
            Dictionary<string, dynamic> tpData = new Dictionary<string, dynamic>();
            tpData.Add("appKey", BaiduMiniProgramPayConfig.APP_KEY);
            tpData.Add("dealId", BaiduMiniProgramPayConfig.DEAL_ID);
            tpData.Add("tpOrderId", payNo);
            tpData.Add("totalAmount", feenum);
            tpData.Add("returnData", payNo);
            tpData.Add("rsaSign", rsaSign);
            dicData.Add("tpData", tpData);
            dicData.Add("signFieldsRange", "1");
            string bizInfo = dicData.ToJson();
            dic.Add("bizInfo", bizInfo);

            dic.Add("payResultUrl", notiflyurl);
            dic.Add("dealTitle", "示例应用-订单");

            return dic;
        }

        private string genSignWithRsa(SortedDictionary<string, object> sortedParams, string privateKey)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (var item in sortedParams)
            {
                // A null value, such as a null payNo, throws here.
                dic.Add(item.Key, item.Value.ToString());
            }
            // The string to sign comes from RSAFromPkcs8.GetSignContent, not from the local
            // getSignContent.
            string data = AliPay.RSAFromPkcs8.GetSignContent(dic);
            return rsaSign(data, privateKey, "UTF-8");
        }
        /// <summary> 
        /// 生成签名结果
        /// </summary> 
        private string getSignContent(SortedDictionary<string, object> sortedParams)
        {
            // Joins entries in key order as key=value separated by &: {a:1, b:2} gives "a=1&b=2",
            // and a null value gives "key=".
            StringBuilder content = new StringBuilder();
            int index = 0;
            foreach (var item in sortedParams)
            {
                content.Append((index == 0 ? "" : "&") + item.Key + "=" + (item.Value == null ? null : item.Value.ToString()));
                ++index;
            }
            return content.ToString();
        }


        #region ===============以下方法是RSA签名方式方式无需更改，请直接使用===================
        private string rsaSign(string content, string privateKey, string charset)
        {
            try
            {
                return RSAFromPkcs8.RSASignCharSet(content, privateKey, charset, false, "RSA");
            }
            catch (Exception ex)
            {
                // Any signing failure is rethrown with the signed content and charset in the
                // message, keeping the original as the inner exception.
                throw new BybExecptionExt("RSAcontent = " + content + "; charset = " + charset, ex);
            }
        }

        public bool verify(SortedDictionary<string, string> sortedParams, String signedString)
        {
            // The received fields are filtered and joined by the AliPay Core helpers before the
            // public-key check, so the verified string follows their rules.
            Dictionary<string, string> sPara = AliPay.Core.FilterPara(sortedParams);
            string data = AliPay.Core.CreateLinkString(sPara);
            return RSAFromPkcs8.verify(data, signedString, BaiduMiniProgramPayConfig.Public_KEY, "UTF-8");
        }
        #endregion
    }
}

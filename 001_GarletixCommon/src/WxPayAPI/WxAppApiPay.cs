using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Garletix.Common;

namespace WxPayAPI
{
    /// <summary>
    /// Static helpers that build a request for the payment gateway, pass it to WxPayApi or
    /// HttpService together with a WxPayConfig filled from the arguments, and return the response
    /// values as a sorted dictionary.
    /// </summary>
    public class WxAppApiPay
    {

        /// <summary>
        /// Builds a payout request to the given openid and sends it through WxPayApi.Transfers. The
        /// response's m_values come back as they are, and this method does not check the result
        /// codes in them.
        /// </summary>
        public static SortedDictionary<string, object> Transfer(string payNo, decimal fee, string openid, string re_user_name, string body, string spbill_Create_IP, string appId, string mchId, string key, string certPath)
        {
            // The amount is converted from yuan to whole fen. Math.Round on a decimal rounds half
            // to even, so 12.345 becomes 1234.5 and then 1234, while 12.355 becomes 1235.5 and
            // then 1236. Convert.ToInt32 throws OverflowException when the result is outside the
            // int range.
            int nTotalFee = Convert.ToInt32(Math.Round(fee * 100,0));//转成分为单位 整形类型

            WxPayData data = new WxPayData();
            data.SetValue("partner_trade_no", payNo);//支付订单号			
            data.SetValue("openid", openid);//openid 是支付给授权的小程序（app，公众号）下的openid
            data.SetValue("check_name", "NO_CHECK");//NO_CHECK 不校验真实姓名 CHECK强制校验真实姓名
            data.SetValue("amount", nTotalFee.ToString());//订单总金额，单位为分
            data.SetValue("desc", body);//商品描述
            data.SetValue("spbill_create_ip", spbill_Create_IP);//终端IP	
            // re_user_name is sent even though check_name above is NO_CHECK.
            data.SetValue("re_user_name", re_user_name);


            // A new config is built on each call from the arguments rather than read from shared
            // state, so each call can target a different merchant account and certificate.
            WxPayConfig wxPayConfig = new WxPayConfig();
            wxPayConfig.AppId = appId;
            wxPayConfig.MchId = mchId;
            wxPayConfig.Key = key;
            wxPayConfig.Spbill_Create_IP = spbill_Create_IP;
            wxPayConfig.CertPath = certPath;
            WxPayData result = WxPayApi.Transfers(data, wxPayConfig);

            return result.m_values;
        }



        /// <summary>
        /// 获取订单支付时需要的所有参数
        /// </summary>
        /// <param name="payNo">内部定单号</param>
        /// <param name="fee">订单总金额，单位为元（保留两与小数点有效数字）</param>
        /// <param name="notifyUrl">页调用JS API 回调URL</param>
        /// <param name="body">商品描述</param>
        /// <param name="spbill_Create_IP">终端IP</param>
        /// <returns></returns>
        public static SortedDictionary<string, object> GetApiParametersTT2(string payNo, decimal fee, string notifyUrl, string body, string attach, string spbill_Create_IP, string appId, string mchId, string key, string trade_type = "APP")
        {
            // This works like GetApiParameters, with three differences: the caller picks
            // trade_type (default APP), mweb_url is passed through when present, and both
            // responses are logged.
            Log.Debug("ttttttttttt", "--------22222222------", "");
            // The amount is converted to fen with the same half-to-even rounding as in Transfer,
            // so 0.005 becomes 0.5 and then 0.
            int nTotalFee = Convert.ToInt32(Math.Round(fee * 100, 0));//转成分为单位 整形类型

            //组装支付订单
            WxPayData data = new WxPayData();
            data.SetValue("body", body);//商品描述
            data.SetValue("attach", attach);
            data.SetValue("out_trade_no", payNo);//支付订单号
            data.SetValue("total_fee", nTotalFee.ToString());//支付金额 分
            // Both times come from the local server clock, formatted as yyyyMMddHHmmss. The order
            // expires ten hours after it is created.
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
            data.SetValue("time_expire", DateTime.Now.AddHours(10).ToString("yyyyMMddHHmmss"));
            data.SetValue("goods_tag", "j");
            data.SetValue("trade_type", trade_type);//JSAPI AppApi 扫码 NATIVE
            // product_id reuses the internal order number.
            data.SetValue("product_id", payNo);

            WxPayConfig wxPayConfig = new WxPayConfig();
            wxPayConfig.AppId = appId;
            wxPayConfig.MchId = mchId;
            wxPayConfig.Key = key;
            wxPayConfig.NotifyUrl = notifyUrl;
            wxPayConfig.Spbill_Create_IP = spbill_Create_IP;
            WxPayData result = WxPayApi.UnifiedOrder(data, wxPayConfig);//调用统一下单接口

            // A missing prepay_id key and a null value are both treated as failure. The exception
            // carries the whole response as JSON.
            if (!result.m_values.ContainsKey("prepay_id") || result.GetValue("prepay_id") == null)
            {
                throw new BybExecptionExt("没有找到单号prepay_id：" + result.ToJson());
            }
            Log.Debug("WxPayApi", "===返回结果1：" + JsonHelper.ObjectToJSON(result.m_values), "");


            // This second, separate set is what is returned to the client app. Its keys (noncestr,
            // partnerid, prepayid, timestamp) differ from the order request, and it gets a fresh
            // nonce and timestamp of its own.
            WxPayData jsApiParam = new WxPayData();
            // mweb_url is copied only when the response has it, so the returned dictionary has
            // that key only in that case.
            if (result.IsSet("mweb_url")) jsApiParam.SetValue("mweb_url", result.GetValue("mweb_url").ToString());
            jsApiParam.SetValue("appid", wxPayConfig.AppId);
            jsApiParam.SetValue("noncestr", WxPayApi.GenerateNonceStr());
            jsApiParam.SetValue("package", "Sign=WXPay");
            jsApiParam.SetValue("partnerid", wxPayConfig.MchId);
            // The null check above already rejects a missing value. This catch turns any other
            // failure while reading prepay_id into the same exception type, with the response
            // attached.
            try
            {
                jsApiParam.SetValue("prepayid", result.GetValue("prepay_id").ToString());
            }
            catch (Exception)
            {
                throw new BybExecptionExt("没有找到单号prepay_id：" + result.ToJson());
            }

            jsApiParam.SetValue("timestamp", WxPayApi.GenerateTimeStamp());
            // The signature is computed after every other field is set. A field added after this
            // line would not be part of what was signed.
            jsApiParam.SetValue("sign", jsApiParam.MakeAppSign(wxPayConfig.Key));
            Log.Debug("WxPayApi", "====返回结果2：" + JsonHelper.ObjectToJSON(jsApiParam.m_values), "");
            // The internal dictionary itself is returned, including the sign.
            return jsApiParam.m_values;
        }



        /// <summary>
        /// 获取订单支付时需要的所有参数
        /// </summary>
        /// <param name="payNo">内部定单号</param>
        /// <param name="fee">订单总金额，单位为元（保留两与小数点有效数字）</param>
        /// <param name="notifyUrl">页调用JS API 回调URL</param>
        /// <param name="body">商品描述</param>
        /// <param name="spbill_Create_IP">终端IP</param>
        /// <returns></returns>
        public static SortedDictionary<string, object> GetApiParameters(string payNo, decimal fee, string notifyUrl, string body, string attach, string spbill_Create_IP, string appId, string mchId, string key)
        {
            // The amount goes to fen with half-to-even rounding, so 99.995 becomes 9999.5 and then
            // 10000.
            int nTotalFee = Convert.ToInt32(Math.Round(fee * 100, 0));//转成分为单位 整形类型

            //组装支付订单
            WxPayData data = new WxPayData();
            data.SetValue("body", body);//商品描述
            data.SetValue("attach", attach);
            data.SetValue("out_trade_no", payNo);//支付订单号
            data.SetValue("total_fee", nTotalFee.ToString());//支付金额 分
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
            data.SetValue("time_expire", DateTime.Now.AddHours(10).ToString("yyyyMMddHHmmss"));
            data.SetValue("goods_tag", "j");
            // Unlike GetApiParametersTT2, trade_type is fixed to APP here, nothing is logged, and
            // mweb_url is not copied.
            data.SetValue("trade_type", "APP");
            data.SetValue("product_id", payNo);

            WxPayConfig wxPayConfig = new WxPayConfig();
            wxPayConfig.AppId = appId;
            wxPayConfig.MchId = mchId;
            wxPayConfig.Key = key;
            wxPayConfig.NotifyUrl = notifyUrl;
            wxPayConfig.Spbill_Create_IP = spbill_Create_IP;
            WxPayData result = WxPayApi.UnifiedOrder(data, wxPayConfig);//调用统一下单接口

            if (!result.m_values.ContainsKey("prepay_id") || result.GetValue("prepay_id") == null)
            {
                throw new BybExecptionExt("没有找到单号prepay_id：" + result.ToJson());
            }

            // The client-side set is built the same way as in GetApiParametersTT2. The signing
            // order is the same too: sign is set last, after the timestamp.
            WxPayData jsApiParam = new WxPayData();
            jsApiParam.SetValue("appid", wxPayConfig.AppId);
            jsApiParam.SetValue("noncestr", WxPayApi.GenerateNonceStr());
            jsApiParam.SetValue("package", "Sign=WXPay");
            jsApiParam.SetValue("partnerid", wxPayConfig.MchId);
            try
            {
                jsApiParam.SetValue("prepayid", result.GetValue("prepay_id").ToString());
            }
            catch (Exception)
            {
                throw new BybExecptionExt("没有找到单号prepay_id：" + result.ToJson());
            }

            jsApiParam.SetValue("timestamp", WxPayApi.GenerateTimeStamp());
            jsApiParam.SetValue("sign", jsApiParam.MakeAppSign(wxPayConfig.Key));
            return jsApiParam.m_values;
        }


        /// <summary>
        /// 获取扫码支付的二维码链接
        /// </summary>
        /// <param name="payNo">内部定单号</param>
        /// <param name="fee">订单总金额，单位为元（保留两与小数点有效数字）</param>
        /// <param name="notifyUrl">页调用JS API 回调URL</param>
        /// <param name="spbill_Create_IP">终端IP</param>
        /// <returns></returns>
        public static string GetScanUrl(string payNo, decimal fee, string notifyUrl, string attach, string spbill_Create_IP, string appId, string mchId, string key)
        {
            // This uses the NATIVE trade type with a fixed description. The returned value is only
            // the code URL, not a parameter set.
            int nTotalFee = Convert.ToInt32(Math.Round(fee * 100, 0));//转成分为单位 整形类型

            //组装支付订单
            WxPayData data = new WxPayData();
            data.SetValue("body", "搬运帮--扫码");//商品描述
            data.SetValue("attach", attach);
            data.SetValue("out_trade_no", payNo);//支付订单号
            data.SetValue("total_fee", nTotalFee.ToString());//支付金额 分
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
            data.SetValue("time_expire", DateTime.Now.AddHours(10).ToString("yyyyMMddHHmmss"));
            data.SetValue("goods_tag", "j");
            data.SetValue("trade_type", "NATIVE");
            data.SetValue("product_id", payNo);

            WxPayConfig wxPayConfig = new WxPayConfig();
            wxPayConfig.AppId = appId;
            wxPayConfig.MchId = mchId;
            wxPayConfig.Key = key;
            wxPayConfig.NotifyUrl = notifyUrl;
            wxPayConfig.Spbill_Create_IP = spbill_Create_IP;
            // The response's prepay_id is not used here, only code_url.
            WxPayData result = WxPayApi.UnifiedOrder(data, wxPayConfig);//调用统一下单接口

            Log.Info("GetScanUrl", "GetScanUrl process complete, result : " + result.ToXml(),"");
            // The code_url from the response is returned as text, to be shown as a QR code.
            return result.GetValue("code_url").ToString();
        }


        #region 微信退款
        /// <param name="transaction_id">transaction_id和out_trade_no至少选填一个</param>
        /// <param name="out_trade_no">transaction_id和out_trade_no至少选填一个</param>
        /// <param name="total_fee">订单总金额，单位为元，只能为整数，详见支付金额</param>
        /// <param name="refund_fee">退款总金额，订单总金额，单位为元，只能为整数，详见支付金额</param>
        /// <returns></returns>
        public static SortedDictionary<string, object> WxRefund(string transaction_id, string out_trade_no, string out_refund_no, string total_fee, decimal refund_fee, WxPayConfig wxPayConfig)
        {
            Log.Info("Refund", "Refund is processing...","");
            // refund_fee arrives in yuan as a decimal and goes to fen with half-to-even rounding.
            // Unlike the other methods, both amounts are stored as int values, not strings.
            int _refund_fee = Convert.ToInt32(Math.Round(refund_fee * 100, 0));
            WxPayData data = new WxPayData();
            // transaction_id takes precedence. out_trade_no is used only when transaction_id is
            // null or empty, so exactly one of the two is ever sent.
            if (!string.IsNullOrEmpty(transaction_id))
            {
                data.SetValue("transaction_id", transaction_id);
            }
            else
            {
                data.SetValue("out_trade_no", out_trade_no); //微信定单号
            }
            // total_fee arrives as a string and is parsed with Convert.ToDecimal, which follows
            // the current culture's number format; "10.5" becomes 1050 fen. A null string becomes
            // 0, and text that is not a number throws FormatException.
            data.SetValue("total_fee", Convert.ToInt32(Math.Round(Convert.ToDecimal(total_fee) * 100, 0)));
            data.SetValue("refund_fee", _refund_fee);
            data.SetValue("out_refund_no", out_refund_no);
            // Setting op_user_id to the merchant id satisfies the last required-field check in
            // Refund.
            data.SetValue("op_user_id", wxPayConfig.MchId);

            // Refund checks the fields, adds account data and a signature, then sends the request.
            // This method logs the response and returns its values unchecked.
            WxPayData result = Refund(data, wxPayConfig);
            Log.Info("Refund", "Refund process complete, result : " + result.ToXml(),"");
            return result.m_values;
        }

        /// <summary>
        /// 退款接口
        /// </summary>
        /// <param name="inputObj">查询订单时出入的参数，需要填入的值，详见微信支付退款接口说明</param>
        /// <param name="timeOut">接口请求超时时间，单位为秒</param>
        /// <returns>成功时返回，其他抛异常</returns>
        public static WxPayData Refund(WxPayData inputObj, WxPayConfig wxConfig, int timeOut = 6)
        {
            string url = "https://api.mch.weixin.qq.com/secapi/pay/refund";

            // The checks run in this order and the first missing field throws. They run before
            // appid, mch_id, nonce_str and sign are added, so a caller has to supply only the
            // refund fields.
            if (!inputObj.IsSet("out_trade_no") && !inputObj.IsSet("transaction_id"))
            {
                throw new WxPayException("退款申请接口中，out_trade_no、transaction_id至少填一个！");
            }
            else if (!inputObj.IsSet("out_refund_no"))
            {
                throw new WxPayException("退款申请接口中，缺少必填参数out_refund_no！");
            }
            else if (!inputObj.IsSet("total_fee"))
            {
                throw new WxPayException("退款申请接口中，缺少必填参数total_fee！");
            }
            else if (!inputObj.IsSet("refund_fee"))
            {
                throw new WxPayException("退款申请接口中，缺少必填参数refund_fee！");
            }
            else if (!inputObj.IsSet("op_user_id"))
            {
                throw new WxPayException("退款申请接口中，缺少必填参数op_user_id！");
            }
            inputObj.SetValue("appid", wxConfig.AppId);//公众账号ID
            inputObj.SetValue("mch_id", wxConfig.MchId);//商户号
            // The nonce is a new GUID with its hyphens removed, which gives 32 hex characters.
            inputObj.SetValue("nonce_str", Guid.NewGuid().ToString().Replace("-", ""));//随机字符串
            // The signature is made after appid, mch_id and nonce_str are set and before the XML
            // is built, so all three are in what is signed and what is sent.
            inputObj.SetValue("sign", inputObj.MakeSign(wxConfig.Key));

            string xml = inputObj.ToXml();
            var start = DateTime.Now;

            Log.Debug("WxPayApi", "Refund request : " + xml,"");
            // The certificate path and merchant id are passed along with the flag. timeOut is in
            // seconds and defaults to 6.
            string response = HttpService.Post(xml, url, true, wxConfig.CertPath, wxConfig.MchId, timeOut);  //调用HTTP通信接口提交数据,以xml格式返回
            Log.Debug("WxPayApi", "Refund response : " + response,"");
            var end = DateTime.Now;
            // The elapsed time is measured around the HTTP call only.
            int timeCost = (int)((end - start).TotalMilliseconds);  //获得接口耗时  

            //将xml格式的字符串转换为对象并返回
            WxPayData result = new WxPayData();
            // The response XML is parsed into a new object and returned as is. Reading return_code
            // or result_code is left to the caller.
            result.FromXml(response);

            return result;
        }

        #endregion
    }
    /// <summary>
    /// A plain exception that carries only a message. Refund throws it when a required field is
    /// missing.
    /// </summary>
    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg)
        {

        }
    }
}

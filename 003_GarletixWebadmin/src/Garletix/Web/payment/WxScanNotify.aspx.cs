/*
 * Handles the payment-result notification that WeChat Pay posts for scanned-code orders, and
 * answers with a return_code/return_msg XML body. GetNotifyData reads the raw request body and
 * parses it into a WxPayData. Page_Load then requires transaction_id, and when result_code is
 * SUCCESS it marks the order paid through OrderService.PayScanOrder. Each exit writes one XML
 * reply and calls Response.End, which aborts the thread, so later writes in the same request are
 * skipped.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using WxPayAPI;
using System.Text;

namespace Garletix.Web.payment
{
    public partial class WxScanNotify : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            WxPayData notifyData = GetNotifyData();

            WxPayAPI.Log.Info("notifydata:", notifyData.ToJson(),"");
            // Without the WeChat order number the order cannot be settled, so a FAIL reply is sent
            // and Response.End stops the request here.
            if (!notifyData.IsSet("transaction_id"))
            {
                WxPayData res = new WxPayData();
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", "支付结果中微信订单号不存在");
                Log.Error(this.GetType().ToString(), "The Pay result is error : " + res.ToXml());

                Response.Write(res.ToXml());
                Response.End();
            }

            string transaction_id = notifyData.GetValue("transaction_id").ToString();

            string result_code = notifyData.GetValue("result_code").ToString();
         
            string errMsg = "";
            // ToUpper makes the comparison case-insensitive, so "success" is accepted as well.
            if (result_code.ToUpper() == "SUCCESS")
            {
                string out_trade_no = notifyData.GetValue("out_trade_no").ToString();

                try
                {
                    bool rlt= new Content.Service.OrderService().PayScanOrder(out_trade_no, transaction_id);
                    // Only a true result earns a SUCCESS reply; a false result leaves errMsg empty
                    // and falls through to the FAIL reply below.
                    if (rlt)
                    {
                        //push： 告诉微信我们的处理结果
                        WxPayData res = new WxPayData();
                        res.SetValue("return_code", "SUCCESS");
                        res.SetValue("return_msg", "OK");
                        WxPayAPI.Log.Info("订单处理成功", out_trade_no, "");
                        Response.Write(res.ToXml());
                        Response.End();
                    }
                }
                catch (System.Threading.ThreadAbortException) { throw; } // Response.End's abort is passed on, so no FAIL reply follows the SUCCESS one
                catch (Exception ex)
                {
                    errMsg=ex.Message;
                }
            }
             
            // Reached when result_code is not SUCCESS, when PayScanOrder returned false, or when
            // it threw. return_msg carries the exception message in the last case and is empty
            // otherwise.
            WxPayData res2 = new WxPayData();
            res2.SetValue("return_code", "FAIL");
            res2.SetValue("return_msg", errMsg);
            Log.Info(this.GetType().ToString(), "订单处理失败: " + res2.ToXml(), "");
            Response.Write(res2.ToXml());
            Response.End();

        }

        public WxPayData GetNotifyData()
        {
            //接收从微信后台POST过来的数据
            System.IO.Stream s = this.Page.Request.InputStream;
            int count = 0;
            byte[] buffer = new byte[1024];
            StringBuilder builder = new StringBuilder();
            // Read returns 0 at end of stream, which ends the loop; each chunk of count bytes is
            // decoded as UTF-8 and appended.
            while ((count = s.Read(buffer, 0, 1024)) > 0)
            {
                builder.Append(Encoding.UTF8.GetString(buffer, 0, count));
            }
            s.Flush();
            s.Close();
            s.Dispose();

            Log.Info(this.GetType().ToString(), "Receive data from WeChat : " + builder.ToString(), "");
            //转换数据格式并验证签名
            WxPayData data = new WxPayData();
            try
            {
                data.FromXml(builder.ToString());
            }
            catch (WxPayException ex)
            {
                //若签名错误，则立即返回结果给微信支付后台
                WxPayData res = new WxPayData();
                // A body that FromXml rejects with WxPayException gets an immediate FAIL reply
                // carrying the exception text; Response.End prevents the success log and the
                // return below.
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", ex.Message);
                Log.Error(this.GetType().ToString(), "Sign check error : " + res.ToXml());

                Response.Write(res.ToXml());
                Response.End();
            }

            Log.Info(this.GetType().ToString(), "Check sign success", "");

            return data;
        }

    }
}

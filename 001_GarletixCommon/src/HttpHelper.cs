/*
 * Fetches a URL by HTTP GET and returns the body as UTF-8 text, retrying by calling itself
 * whenever anything throws. TryCount carries the retry depth, so callers normally leave it at
 * zero.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Garletix.Common
{
    public class HttpHelper
    {
        public string HttpGet(string url, int TryCount = 0)
        {
            HttpWebRequest WebReq = (HttpWebRequest)WebRequest.Create(url);
            WebReq.Method = "GET";
            WebReq.Accept = "*/*";
            WebReq.Timeout = 15000;
            // Redirects are not followed, so a 3xx reply's own body is returned.
            WebReq.AllowAutoRedirect = false;
            WebResponse WebResp = null;
            string HttpResults = null;
            try
            {
                WebResp = WebReq.GetResponse();
                if (WebResp != null)
                {
                    StreamReader instream = new StreamReader(WebResp.GetResponseStream(), Encoding.UTF8);
                    HttpResults = instream.ReadToEnd();
                    instream.Close();
                }
            }
            catch (Exception ex)
            {
                // Starting from zero, calls run with TryCount 0 through 6: seven attempts in all,
                // with no delay between them, before the last exception is rethrown.
                if (TryCount > 5)
                {
                    throw;
                }
                else
                {
                    if (WebResp != null)
                    {
                        WebResp.Close();
                        WebResp = null;
                    }
                    WebException webEx = ex as WebException;
                    // An error-status WebException carries its own response, closed here before
                    // retrying.
                    if (webEx != null && webEx.Response != null)
                    {
                        webEx.Response.Close();
                    }
                    TryCount++;
                    string result = HttpGet(url, TryCount);
                    return result;
                }

            }
            finally
            {
                if (WebResp != null)
                {
                    WebResp.Close();
                }
                WebReq = null;
                WebResp = null;
            }
            return HttpResults;
        }
    }
}

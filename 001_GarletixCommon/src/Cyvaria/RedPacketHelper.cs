using System;
using System.Net;
using System.Web;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// Notifies a remote HTTP service of order, membership and subscription events, with a simple
    /// retry. Each method sends one GET request whose query carries the given identifier. It
    /// retries at once on any exception and gives up silently after five failed attempts, so
    /// callers never see an error or learn whether the call succeeded. The response body is
    /// ignored.
    /// </summary>
    public static class RedPacketHelper
    {
        public static void AddPacketPool(string orderNo)
        {
            // failedTimes counts caught exceptions. With the limit of 5, an endpoint that keeps
            // failing is tried exactly five times, and then the method returns normally.
            var failedTimes = 0;
            while (failedTimes < 5)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        // This line reads HttpContext.Current only when a request is present.
                        // The url it builds is never used.
                        var url = HttpContext.Current != null ? HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host : null;
                        // orderNo is appended as given, with no URL escaping. DownloadString
                        // blocks until the response arrives, and an error status raises a
                        // WebException, which counts as a failure.
                        client.DownloadString("https://services.renlero.com.cn/RedPacket/AddPacketPool?orderNo=" + orderNo);
                    }
                    // Leaving the loop after the first completed request means a success is never
                    // repeated.
                    break;
                }
                catch (Exception)
                {
                    // The next attempt starts at once, with no delay.
                    failedTimes++;
                }
            }
        }

        public static void AddPacketCountFromOpenWorkerMember(string orderTradeNo)
        {
            var failedTimes = 0;
            while (failedTimes < 5)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        var url = HttpContext.Current != null ? HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host : null;
                        // This uses the same five-attempt pattern, and the value goes into tradeNo
                        // unescaped.
                        client.DownloadString("https://services.renlero.com.cn/RedPacket/AddPacketCountFromOpenWorkerMember?tradeNo=" + orderTradeNo);
                    }
                    break;
                }
                catch (Exception)
                {
                    failedTimes++;
                }
            }
        }

        public static void AddPacketCountFromOpenDriverMember(string orderTradeNo)
        {
            var failedTimes = 0;
            while (failedTimes < 5)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        var url = HttpContext.Current != null ? HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host : null;
                        // This uses the same five-attempt pattern, and the value goes into tradeNo
                        // unescaped.
                        client.DownloadString("https://services.renlero.com.cn/RedPacket/AddPacketCountFromOpenDriverMember?tradeNo=" + orderTradeNo);
                    }
                    break;
                }
                catch (Exception)
                {
                    failedTimes++;
                }
            }
        }

        public static void AddPacketCountFromSubscribePublicNumber(string uid)
        {
            var failedTimes = 0;
            while (failedTimes < 5)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        var url = HttpContext.Current != null ? HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host : null;
                        // This uses the same five-attempt pattern, and uid goes into userId
                        // unescaped.
                        client.DownloadString("https://services.renlero.com.cn/RedPacket/AddPacketCountFromSubscribePublicNumber?userId=" + uid);
                    }
                    break;
                }
                catch (Exception)
                {
                    failedTimes++;
                }
            }
        }
    }
}

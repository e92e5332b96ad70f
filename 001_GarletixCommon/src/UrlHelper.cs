using System;

namespace Garletix.Common
{
    /// <summary>
    /// 网址帮助类
    /// </summary>
    public static class UrlHelper
    {
        /// <summary>
        /// 是否为http或https开头的完整网址
        /// </summary>
        public static bool IsURL(string str)
        {
            Uri uri;
            return Uri.TryCreate(str, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}

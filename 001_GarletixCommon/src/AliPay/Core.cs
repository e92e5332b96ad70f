/*
 * Drops the signature fields and empty values from a sorted parameter set, then joins what is left
 * as key=value pairs separated by &, giving the string to sign.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Common.AliPay
{
    /// <summary>
    /// 待签名参数的过滤和拼接
    /// </summary>
    public static class Core
    {
        /// <summary>
        /// 去掉签名参数（sign、sign_type、rsaSign）和空值
        /// </summary>
        public static Dictionary<string, string> FilterPara(SortedDictionary<string, string> dicArrayPre)
        {
            // Keys are compared exactly, so only these lowercase names are dropped; e.g. {a=1, b=,
            // sign=x} gives {a=1}.
            return dicArrayPre.Where(t => t.Key != "sign" && t.Key != "sign_type" && t.Key != "rsaSign" && !string.IsNullOrEmpty(t.Value))
                .ToDictionary(t => t.Key, t => t.Value);
        }

        /// <summary>
        /// 按顺序拼接成“参数=参数值&amp;参数=参数值”
        /// </summary>
        public static string CreateLinkString(Dictionary<string, string> dicArray)
        {
            // Pairs are joined in enumeration order, without URL-encoding; e.g. {a=1, c=3} gives
            // a=1&c=3.
            return string.Join("&", dicArray.Select(t => t.Key + "=" + t.Value));
        }
    }
}

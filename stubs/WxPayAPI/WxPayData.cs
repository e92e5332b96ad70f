// Stands in for the WeChat Pay SDK's key/value data (WxPayAPI.WxPayData): values kept sorted by key, turned
// into and read from XML, JSON and URL query text, and signed with MD5 over "k=v&...&key=KEY". Data read by
// FromXml that carries a sign, or that reports SUCCESS, must carry the sign made with the merchant key named
// by appSettings WxPayKey; otherwise FromXml throws WxPayException.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Newtonsoft.Json;

namespace WxPayAPI
{
    public class WxPayData
    {
        public SortedDictionary<string, object> m_values = new SortedDictionary<string, object>();

        public void SetValue(string key, object value)
        {
            m_values[key] = value;
        }

        /// <summary>null when the key is not set.</summary>
        public object GetValue(string key)
        {
            object value;
            m_values.TryGetValue(key, out value);
            return value;
        }

        public bool IsSet(string key)
        {
            return GetValue(key) != null;
        }

        /// <summary>&lt;xml&gt;&lt;k&gt;v&lt;/k&gt;...&lt;/xml&gt;; text values in CDATA. A null value throws WxPayException.</summary>
        public string ToXml()
        {
            var xml = new StringBuilder("<xml>");
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                {
                    throw new WxPayException("WxPayData内部含有值为null的字段!");
                }
                if (pair.Value is string)
                {
                    xml.Append("<" + pair.Key + "><![CDATA[" + pair.Value + "]]></" + pair.Key + ">");
                }
                else
                {
                    xml.Append("<" + pair.Key + ">" + pair.Value + "</" + pair.Key + ">");
                }
            }
            return xml.Append("</xml>").ToString();
        }

        /// <summary>Reads the child elements of the root as values (and checks the sign, see the top of this file).</summary>
        public SortedDictionary<string, object> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                throw new WxPayException("将空的xml串转换为WxPayData不合法!");
            }
            var doc = new XmlDocument { XmlResolver = null };
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException ex)
            {
                throw new WxPayException("xml格式错误：" + ex.Message);
            }
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    m_values[node.Name] = node.InnerText;
                }
            }
            if (IsSet("sign") || IsSuccess("return_code") || IsSuccess("result_code"))
            {
                CheckSign(ConfigurationManager.AppSettings["WxPayKey"]);
            }
            return m_values;
        }

        private bool IsSuccess(string key)
        {
            // as the notice pages read it (ToUpper() == "SUCCESS"; ToUpper also turns e.g. U+017F into S)
            return (GetValue(key) as string ?? "").ToUpper() == "SUCCESS";
        }

        private void CheckSign(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new WxPayException("未设置商户密钥（WxPayKey），无法验证签名!");
            }
            if (!IsSet("sign") || GetValue("sign").ToString() != MakeSign(key))
            {
                throw new WxPayException("WxPayData签名验证错误!");
            }
        }

        /// <summary>k=v&amp;... without "sign" and empty values; a null value throws WxPayException.</summary>
        public string ToUrl()
        {
            var buff = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                {
                    throw new WxPayException("WxPayData内部含有值为null的字段!");
                }
                if (pair.Key != "sign" && pair.Value.ToString() != "")
                {
                    buff.Append(pair.Key + "=" + pair.Value + "&");
                }
            }
            return buff.ToString().TrimEnd('&');
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(m_values);
        }

        /// <summary>MD5 of ToUrl() + "&amp;key=" + key, as upper-case hex.</summary>
        public string MakeSign(string key)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(ToUrl() + "&key=" + key));
                var sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>Sign of the parameters handed to the app to start a payment: the same MD5 rule.</summary>
        public string MakeAppSign(string key)
        {
            return MakeSign(key);
        }
    }
}

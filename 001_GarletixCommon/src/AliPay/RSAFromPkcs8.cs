/*
 * Signs and verifies strings with RSA, using keys given as PEM text or as bare Base64. Each key
 * has its PEM marker lines stripped, is Base64-decoded and is parsed by a small DER reader into
 * RSAParameters. Private keys may be PKCS8 wrapping PKCS1, or PKCS1 directly. Public keys may be
 * X.509 SubjectPublicKeyInfo or bare PKCS1. GetSignContent builds the canonical string,
 * RSASignCharSet signs it with SHA1 or SHA256, and verify checks a SHA1 signature.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Garletix.Common.AliPay
{
    /// <summary>
    /// RSA签名和验签，私钥为PKCS8（或PKCS1）、公钥为X.509格式的Base64字符串
    /// </summary>
    public static class RSAFromPkcs8
    {
        /// <summary>
        /// 待签名字符串：参数名按字典序排序，去掉空值，拼接为 key=value&amp;key=value
        /// </summary>
        public static string GetSignContent(IDictionary<string, string> parameters)
        {
            // Pairs with an empty key or value are dropped, and the rest are ordered by ordinal
            // key comparison, so uppercase sorts before lowercase; e.g. {b=2, a=1, c=} gives
            // a=1&b=2.
            return string.Join("&", parameters.Where(t => !string.IsNullOrEmpty(t.Key) && !string.IsNullOrEmpty(t.Value))
                .OrderBy(t => t.Key, StringComparer.Ordinal).Select(t => t.Key + "=" + t.Value));
        }

        /// <summary>
        /// 签名，返回Base64
        /// </summary>
        /// <param name="data">待签名字符串</param>
        /// <param name="privateKey">私钥</param>
        /// <param name="charset">编码</param>
        /// <param name="keyFromFile">privateKey是否为私钥文件路径</param>
        /// <param name="signType">RSA（SHA1）或RSA2（SHA256）</param>
        public static string RSASignCharSet(string data, string privateKey, string charset, bool keyFromFile, string signType)
        {
            // When keyFromFile is true, privateKey is a file path and the file's text is used as
            // the key.
            string key = keyFromFile ? File.ReadAllText(privateKey) : privateKey;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(ReadPrivateKey(Convert.FromBase64String(StripPem(key))));
                // Any signType other than exactly "RSA2" signs with SHA1. charset sets the byte
                // encoding of data, so the verifier must use the same charset.
                byte[] sign = rsa.SignData(Encoding.GetEncoding(charset).GetBytes(data), signType == "RSA2" ? "SHA256" : "SHA1");
                return Convert.ToBase64String(sign);
            }
        }

        /// <summary>
        /// SHA1withRSA验签
        /// </summary>
        public static bool verify(string content, string signedString, string publicKey, string charset)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(ReadPublicKey(Convert.FromBase64String(StripPem(publicKey))));
                // The hash is always SHA1, so only signatures made with the RSA type can verify
                // here, not RSA2 ones.
                return rsa.VerifyData(Encoding.GetEncoding(charset).GetBytes(content), "SHA1", Convert.FromBase64String(signedString));
            }
        }

        private static string StripPem(string key)
        {
            // Removes lines that start with five dashes (the PEM BEGIN/END markers) and trims each
            // remaining line, which also removes \r. PEM text and single-line Base64 therefore
            // give the same result.
            return string.Concat(key.Split('\n').Where(l => !l.StartsWith("-----")).Select(l => l.Trim()));
        }

        #region DER解析
        /// <summary>
        /// 读一个DER元素，返回标签，content为内容
        /// </summary>
        private static int ReadTlv(byte[] buf, ref int pos, out byte[] content)
        {
            int tag = buf[pos++];
            int len = buf[pos++];
            // Long form: a first byte of 0x80+n means the next n bytes hold the length big-endian;
            // e.g. 0x82 0x01 0x0A gives 266.
            if (len > 0x80)
            {
                int n = len - 0x80;
                len = 0;
                for (int i = 0; i < n; i++) len = (len << 8) | buf[pos++];
            }
            content = new byte[len];
            Array.Copy(buf, pos, content, 0, len);
            // pos moves past the content, so the next call reads the following element.
            pos += len;
            return tag;
        }

        /// <summary>
        /// 读SEQUENCE内的所有元素
        /// </summary>
        private static List<KeyValuePair<int, byte[]>> ReadSequence(byte[] der)
        {
            byte[] seq;
            int pos = 0;
            // Only the outer element's content is kept; its tag is not checked.
            ReadTlv(der, ref pos, out seq);
            var items = new List<KeyValuePair<int, byte[]>>();
            // pos is reset because it now indexes the inner bytes of seq, not der.
            pos = 0;
            while (pos < seq.Length)
            {
                byte[] content;
                int tag = ReadTlv(seq, ref pos, out content);
                items.Add(new KeyValuePair<int, byte[]>(tag, content));
            }
            return items;
        }

        /// <summary>
        /// 大整数去掉前导0并补齐到指定长度
        /// </summary>
        private static byte[] Fit(byte[] value, int size)
        {
            int skip = 0;
            while (skip < value.Length - 1 && value[skip] == 0) skip++;
            var result = new byte[Math.Max(size, value.Length - skip)];
            Array.Copy(value, skip, result, result.Length - (value.Length - skip), value.Length - skip);
            return result;
        }

        /// <summary>
        /// Reads the PKCS1 field order: version, modulus, public exponent, private exponent, p, q,
        /// dp, dq and the inverse of q.
        /// </summary>
        private static RSAParameters ReadPrivateKey(byte[] der)
        {
            var items = ReadSequence(der);
            // PKCS8：版本、算法标识、OCTET STRING包着PKCS1私钥
            if (items.Count >= 3 && items[1].Key == 0x30)
            {
                // items[2] is the OCTET STRING whose content is a PKCS1 SEQUENCE. After this,
                // items[1] to items[8] hold the modulus through InverseQ.
                items = ReadSequence(items[2].Value);
            }
            // size is the modulus length without its sign byte, e.g. 256 for a 2048-bit key. D is
            // padded to size and the prime-related values to size/2, because ImportParameters
            // rejects other lengths.
            int size = Fit(items[1].Value, 0).Length;
            return new RSAParameters
            {
                Modulus = Fit(items[1].Value, size),
                Exponent = Fit(items[2].Value, 0),
                D = Fit(items[3].Value, size),
                P = Fit(items[4].Value, size / 2),
                Q = Fit(items[5].Value, size / 2),
                DP = Fit(items[6].Value, size / 2),
                DQ = Fit(items[7].Value, size / 2),
                InverseQ = Fit(items[8].Value, size / 2)
            };
        }

        private static RSAParameters ReadPublicKey(byte[] der)
        {
            // In a bare PKCS1 key the first item is the modulus INTEGER, not a SEQUENCE, so the
            // unwrapping below is skipped.
            var items = ReadSequence(der);
            // X.509：算法标识、BIT STRING（首字节为未用位数）包着PKCS1公钥
            if (items[0].Key == 0x30)
            {
                items = ReadSequence(items[1].Value.Skip(1).ToArray());
            }
            return new RSAParameters { Modulus = Fit(items[0].Value, 0), Exponent = Fit(items[1].Value, 0) };
        }
        #endregion
    }
}

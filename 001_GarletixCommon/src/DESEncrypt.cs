/*
 * Encrypts text with DES using the provider's default mode and padding, derives both the key and
 * the IV from the key string, and returns the ciphertext as uppercase hex.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Garletix.Common
{
    /// <summary>
    /// DES加密，用于密码加盐存储
    /// </summary>
    public static class DESEncrypt
    {
        /// <summary>
        /// 加密：以密钥（盐值）的MD5前8位作Key和IV，结果为大写十六进制
        /// </summary>
        /// <param name="Text">明文</param>
        /// <param name="sKey">密钥</param>
        public static string Encrypt(string Text, string sKey)
        {
            // The first 8 characters of MD5Encrypt.MD5(sKey), taken as ASCII bytes, form the
            // 8-byte DES key. The same bytes are used as the IV, so the same text and key always
            // give the same output.
            byte[] key = Encoding.ASCII.GetBytes(MD5Encrypt.MD5(sKey).Substring(0, 8));
            using (var des = new DESCryptoServiceProvider { Key = key, IV = key })
            using (var ms = new MemoryStream())
            {
                // The CryptoStream is closed before ms.ToArray so that the final padded block is
                // written into ms.
                using (var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // Null text is encrypted as an empty string, which still produces one padded
                    // 8-byte block, i.e. 16 hex characters.
                    byte[] input = Encoding.UTF8.GetBytes(Text ?? string.Empty);
                    cs.Write(input, 0, input.Length);
                }
                var sb = new StringBuilder();
                foreach (byte b in ms.ToArray())
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}

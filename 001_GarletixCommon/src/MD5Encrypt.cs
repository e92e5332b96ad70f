/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns the digest as uppercase hexadecimal
 * text.
 */
using System.Security.Cryptography;
using System.Text;

namespace Garletix.Common
{
    /// <summary>
    /// MD5加密
    /// </summary>
    public static class MD5Encrypt
    {
        /// <summary>
        /// 返回UTF-8字节的32位大写MD5
        /// </summary>
        public static string MD5(string str)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var sb = new StringBuilder();
                // Null is hashed like the empty string instead of throwing.
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty)))
                {
                    // X2 writes two uppercase hex digits per byte, so the 16-byte digest becomes
                    // 32 characters.
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}

/*
 * Tests a string against a regex, treating null input as a non-match instead of letting
 * Regex.IsMatch throw.
 */
using System.Text.RegularExpressions;

namespace Garletix.Common
{
    /// <summary>
    /// 正则表达式帮助类
    /// </summary>
    public static class RegexHelper
    {
        /// <summary>
        /// 输入是否匹配正则，null不匹配
        /// </summary>
        public static bool IsMatch(string input, string pattern)
        {
            return input != null && Regex.IsMatch(input, pattern);
        }
    }
}

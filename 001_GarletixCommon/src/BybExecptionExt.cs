/*
 * Exception for business errors whose message is meant for users, optionally carrying an error
 * code.
 */
using System;

namespace Garletix.Common
{
    /// <summary>
    /// 业务异常，Message为给用户看的提示
    /// </summary>
    public class BybExecptionExt : Exception
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public string Code { get; }

        public BybExecptionExt(string message) : base(message)
        {
        }

        public BybExecptionExt(string message, Exception innerException) : base(message, innerException)
        {
        }

        public BybExecptionExt(string message, string code) : base(message)
        {
            // Only this constructor sets Code; the other two leave it null.
            Code = code;
        }
    }
}

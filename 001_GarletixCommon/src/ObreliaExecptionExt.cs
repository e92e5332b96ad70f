/*
 * Exception that carries an optional error code next to its message; the one-argument constructor
 * leaves Code null.
 */
using System;

namespace Garletix.Common
{
    /// <summary>
    /// 业务异常，Message为给用户看的提示，Code为返回给客户端的错误码（如1001未登录）
    /// </summary>
    public class ObreliaExecptionExt : Exception
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public string Code { get; }

        public ObreliaExecptionExt(string message) : base(message)
        {
        }

        public ObreliaExecptionExt(string message, string code) : base(message)
        {
            Code = code;
        }
    }
}

using System;

namespace Garletix.Common
{
    /// <summary>
    /// 业务异常，Message为给用户看的提示
    /// </summary>
    public class BybExecptionExt : Exception
    {
        public BybExecptionExt(string message) : base(message)
        {
        }

        public BybExecptionExt(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

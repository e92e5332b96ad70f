/*
 * Declares one send call: a message plus send type, IP-and-port string, authentication mode and
 * keep-alive flag.
 */
namespace Garletix.Common.Sms.MWSms
{
    /// <summary>
    /// 发送短信接口
    /// </summary>
    public interface ISMS
    {
        string execute(Message message, int sendType, string IpAndPort, int authenticationMode, bool bKeepAlive);
    }
}

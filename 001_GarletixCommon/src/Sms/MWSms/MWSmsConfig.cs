using System;

namespace Garletix.Common.Sms.MWSms
{
    /// <summary>
    /// Fixed connection settings, read as compile-time constants. IpAddress2 and IpAddress3 are
    /// empty strings.
    /// </summary>
    public class MWSmsConfig
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public const string UserId = "YOUR_USER_ID";
        /// <summary>
        /// 登录密码
        /// </summary>
        public const string PassWord = "YOUR_PASSWORD";
        /// <summary>
        /// Ip地址
        /// </summary>
        public const string IpAddress = "203.0.113.10:8086";

        public const string IpAddress1 = "203.0.113.11:8086";

        public const string IpAddress2 = "";

        public const string IpAddress3 = "";
        /// <summary>
        /// 用户ID(static ip)
        /// </summary>
        public const string UserIdBySp = "YOUR_USER_ID_BY_SP";
        /// <summary>
        /// 登录密码(static ip)
        /// </summary>
        public const string PassWordBySp = "YOUR_PASSWORD_BY_SP";
    }

   /// <summary>
   /// Inside MWSmsConfig, the name IpAddress refers to the constant, not this class. lastTime
   /// defaults to the construction time and status defaults to true.
   /// </summary>
   public  class IpAddress
    {
        /// <summary>
        /// ip地址
        /// </summary>
        private string ip;
        /// <summary>
        /// 端口
        /// </summary>
        private int port;
        /// <summary>
        /// 域名
        /// </summary>
        private string domainName;
        /// <summary>
        /// 最后状态更新时间
        /// </summary>
        private DateTime lastTime = DateTime.Now;
        /// <summary>
        /// 状态
        /// </summary>
        private bool status = true;
        /// <summary>
        /// ip + port
        /// </summary>
        public string IpAndPort
        {
            get
            {
                // IpAndPort is null whenever no ip is set, even if a port was given.
                if (string.IsNullOrEmpty(ip))
                    return null;
                return ip + ":" + port;
            }
        }
        /// <summary>
        /// ip
        /// </summary>
        public string Ip
        {
            get { return ip; }
            set { ip = value; }
        }
        /// <summary>
        /// 端口
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }
        /// <summary>
        /// 域名
        /// </summary>
        public string DomainName
        {
            get { return domainName; }
            set { domainName = value; }
        }
        /// <summary>
        /// 最后状态更新时间
        /// </summary>
        public DateTime LastTime
        {
            get { return lastTime; }
            set { lastTime = value; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public bool Status
        {
            get { return status; }
            set { status = value; }
        }


    }

    /// <summary>
    /// Every field starts as an empty string rather than null.
    /// </summary>
    public class MultiMt
    {
        /// <summary>
        /// 手机号码
        /// </summary>
        public string mobile = string.Empty;
        /// <summary>
        /// 短信内容
        /// </summary>
        public string content = string.Empty;
        public string svrtype = string.Empty;
        /// <summary>
        /// 通道号，为空则使用平台默认通道
        /// </summary>
        public string exno = string.Empty;
        /// <summary>
        /// 自定义标识
        /// </summary>
        public string custid = string.Empty;
        public string exdata = string.Empty;
    }
}

using System;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 接口请求日志（写入 Redis 队列）
    /// </summary>
    [Serializable]
    public class Log_Api
    {
        /// <summary>
        /// 客户端 IP
        /// </summary>
        public string ClientIp { get; set; }

        /// <summary>
        /// 服务器 IP
        /// </summary>
        public string ServerIp { get; set; }

        /// <summary>
        /// 登录令牌
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 请求地址
        /// </summary>
        public string RequestUrl { get; set; }

        /// <summary>
        /// 请求参数
        /// </summary>
        public string RequestData { get; set; }

        /// <summary>
        /// 请求头
        /// </summary>
        public string RequestHeaders { get; set; }

        /// <summary>
        /// 返回内容
        /// </summary>
        public string ResponseData { get; set; }

        /// <summary>
        /// 耗时（毫秒）
        /// </summary>
        public long DurationSecond { get; set; }

        /// <summary>
        /// 请求日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

/*
 * Chat settings kept in one integer-keyed row: on/off switches, a city filter whose list sits in a
 * string, and rate-limit counts paired with a time window.
 */
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [PrimaryKey("Id")]
    public class Im_Config
    {
        /// <summary>
        /// 聊天配置
        /// </summary>
        public int Id { get; set; }
        public bool IsEnable { get; set; }
        /// <summary>
        /// Switch for the OpenCitys filter; this class fixes no format for that city string.
        /// </summary>
        public bool EnableCitys { get; set; }
        public string OpenCitys { get; set; }

        public bool IsRateLimit { get; set; }

        /// <summary>
        /// 全国总次分钟数
        /// </summary>
        public int AllMessageCount { get; set; }

        public int TimeWindow { get; set; }
        /// <summary>
        /// 单用户单聊天组发送
        /// </summary>
        public int TimeMaxMessageCount { get; set; }
    }
}

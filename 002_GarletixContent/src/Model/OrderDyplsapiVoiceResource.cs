using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单阿里号码保护设置语音播报资源表
    /// </summary>
    [Serializable, TableName("OrderDyplsapiVoiceResource"), PrimaryKey("Id")]
    public class OrderDyplsapiVoiceResource
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 录音ID
        /// </summary>
        public string recorder_id { get; set; }

        /// <summary>
        /// 录音下载地址
        /// </summary>
        public string downloadUrl { get; set; }

        /// <summary>
        /// 主叫号码，是被隐私保护的号码
        /// </summary>
        public string caller { get; set; }

        /// <summary>
        /// 被叫号码，别AXB以外的另外一方
        /// </summary>
        public string called { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }


        /// <summary>
        /// 录音存储地址
        /// </summary>
        public string saveUrl { get; set; }

        /// <summary>
        /// 外显主叫号码
        /// </summary>
        public string caller_show { get; set; }

        /// <summary>
        /// 外显被叫号码
        /// </summary>
        public string called_show { get; set; }

        /// <summary>
        /// 通话时长(单位:秒)
        /// </summary>
        public int call_duration { get; set; }

        /// <summary>
        /// 计费时长
        /// </summary>
        public int bill_duration { get; set; }

        /// <summary>
        /// 通话费用(单位:分)
        /// </summary>
        public string call_cost { get; set; }

        /// <summary>
        /// 主叫地域(精确到市)
        /// </summary>
        public string caller_area { get; set; }


        /// <summary>
        /// 被叫地域(精确到市)
        /// </summary>
        public string called_area { get; set; }

        /// <summary>
        /// 呼叫开始时间 2017-07-03 09:32:38
        /// </summary>
        public string begin_time { get; set; }


        /// <summary>
        /// 通话开始时间 2017-07-03 09:32:53
        /// </summary>
        public string connect_time { get; set; }

        /// <summary>
        /// 振铃时间 2017-07-03 09:32:46
        /// </summary>
        public string alerting_time { get; set; }

        /// <summary>
        /// 通话结束时间 2017-07-03 09:33:42
        /// </summary>
        public string release_time { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 是否下载
        /// </summary>
        public bool isDownload { get; set; }

        /// <summary>
        /// 通话结果
        /// </summary>
        public string call_result { get; set; }

        /// <summary>
        /// 0-全程录音;1-被叫放音开始录音(注:被叫振铃或接听,主叫挂机时,不计费不录音)
        /// </summary>
        [Ignore]
        public string callType { get; set; }

        /// <summary>
        /// 呼叫时间    2017-06-29 14:52:45
        /// </summary>
        [Ignore]
        public string callCallTime { get; set; }
    }
}

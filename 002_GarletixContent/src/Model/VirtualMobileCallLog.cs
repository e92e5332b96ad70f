using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 隐私号通话记录
    /// </summary>
    [TableName("VirtualMobileCallLog")]
    [Serializable]
    [PrimaryKey("Id")]
    public class VirtualMobileCallLog
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 绑定ID
        /// </summary>
        public string BindId { get; set; }

        /// <summary>
        /// 隐私号
        /// </summary>
        public string BindPhone { get; set; }

        /// <summary>
        /// 主叫号码
        /// </summary>
        public string Caller { get; set; }

        /// <summary>
        /// 被叫号码
        /// </summary>
        public string Called { get; set; }

        /// <summary>
        /// 主叫类型
        /// </summary>
        public string CallerType { get; set; }

        /// <summary>
        /// 通话ID
        /// </summary>
        public string CallId { get; set; }

        /// <summary>
        /// 是否通话中
        /// </summary>
        public bool CallIng { get; set; }

        /// <summary>
        /// 呼叫时间
        /// </summary>
        public DateTime CallTime { get; set; }

        /// <summary>
        /// 接通时间
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? FinishTime { get; set; }

        /// <summary>
        /// 通话时长（秒）
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// 状态说明
        /// </summary>
        public string StatusMessage { get; set; }

        /// <summary>
        /// 结束状态
        /// </summary>
        public string FinishState { get; set; }

        /// <summary>
        /// 录音地址
        /// </summary>
        public string RecordUrl { get; set; }

        /// <summary>
        /// 录音转存地址
        /// </summary>
        public string DownloadUrl { get; set; }

        /// <summary>
        /// 是否已质检
        /// </summary>
        public bool IsQualityInspection { get; set; }

        /// <summary>
        /// 录音文本
        /// </summary>
        public string MediaContent { get; set; }

        /// <summary>
        /// 录音文本（标记违规词）
        /// </summary>
        public string MediaHtml { get; set; }

        /// <summary>
        /// 违规词
        /// </summary>
        public string ProhibitKwds { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

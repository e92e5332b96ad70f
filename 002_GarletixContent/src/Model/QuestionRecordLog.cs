using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Issue reported against an order; remorks2 holds the uploaded images and status is stored as
    /// a string.
    /// </summary>
    [Serializable]
    [TableName("QuestionRecordLog")]
    [PrimaryKey("Id")]
    public class QuestionRecordLog
    {
        /// <summary>
        /// Primary key of the reported issue.
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// Order the issue was raised on.
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 本次提问的具体内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// Free-form note kept next to the content.
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 上报的图片
        /// </summary>
        public string remorks2 { get; set; }

        /// <summary>
        /// 插入时间
        /// </summary>
        public DateTime insertTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }
        /// <summary>
        /// 0.无效;1.有效
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 提问类别
        /// </summary>
        public Guid category { get; set; }

    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Error record whose parameters, content, message and source are free text. createTime is not
    /// nullable, so every row carries a time.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ErrorLog")]
    [PrimaryKeyAttribute("Id")]
    public class ErrorLog
    {
        public Guid id { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string paramster { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        public string source { get; set; }

        /// <summary>
        /// 发生时间
        /// </summary>
        public DateTime createTime { get; set; }

    }
}

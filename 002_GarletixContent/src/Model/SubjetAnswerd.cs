using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Candidate answer to a question; isStandard marks the answer counted as correct.
    /// </summary>
    [TableName("SubjetAnswerd")]
    [Serializable]
    [PrimaryKey("Id")]
    public class SubjetAnswerd
    {
        /// <summary>
        /// Primary key of the answer.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 问题Id
        /// </summary>
        public Guid questiontId { get; set; }
        /// <summary>
        /// 答案
        /// </summary>
        public string answerd { get; set; }
        /// <summary>
        /// 是否是标准答案 true是 flase否
        /// </summary>
        public bool isStandard { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
        /// <summary>
        /// 备注2
        /// </summary>
        public string remorks2 { get; set; }
    }
}

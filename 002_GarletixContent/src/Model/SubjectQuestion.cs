using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// A question in the bank; categoryId, typeId and leavelId point to their lookup tables.
    /// </summary>
    [TableName("SubjectQuestion")]
    [Serializable]
    [PrimaryKey("Id")]
    public class SubjectQuestion
    {
        /// <summary>
        /// Primary key of the question.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 陪驾问题类别
        /// </summary>
        public Guid categoryId { get; set; }
        /// <summary>
        /// 问题类型
        /// </summary>
        public Guid typeId { get; set; }
        /// <summary>
        /// 问题等级
        /// </summary>
        public Guid leavelId { get; set; }
        /// <summary>
        /// 题目内容
        /// </summary>
        public string content { get; set; }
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

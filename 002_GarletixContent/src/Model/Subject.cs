/*
 * Maps the Subject table, with one row pairing a question id and an answer id, plus a free-text
 * remark.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [TableName("Subject")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Subject
    {
        public Guid id { get; set; }
        /// <summary>
        /// 问题Id
        /// </summary>
        public Guid questionId { get; set; }
        public Guid answerdId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

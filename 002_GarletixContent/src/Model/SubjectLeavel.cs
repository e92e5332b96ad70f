using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Subject severity lookup; code holds 1 for a general issue and 2 for an important one, stored
    /// as a string.
    /// </summary>
    [TableName("SubjectLeavel")]
    [Serializable]
    [PrimaryKey("Id")]
    public class SubjectLeavel
    {
        /// <summary>
        /// Primary key of the severity row.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 1.一般问题; 2.重要问题
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

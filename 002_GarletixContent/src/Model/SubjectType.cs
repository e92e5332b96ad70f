/*
 * Maps the SubjectType table as a lookup row of name, code and remarks keyed by a Guid. It has the
 * same columns as SubjectCategory.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [TableName("SubjectType")]
    [Serializable]
    [PrimaryKey("Id")]
    public class SubjectType
    {
        public Guid id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 代码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

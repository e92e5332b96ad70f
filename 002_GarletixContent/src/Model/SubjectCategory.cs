/*
 * Maps the SubjectCategory table as a lookup row: a Guid key with a name, a code string and
 * remarks. It has the same shape as SubjectType.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [TableName("SubjectCategory")]
    [Serializable]
    [PrimaryKey("Id")]
    public class SubjectCategory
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

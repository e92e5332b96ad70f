using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 问题类别
    /// </summary>
    [TableName("QuestionCategory")]
    [Serializable]
    [PrimaryKey("Id")]
    public class QuestionCategory
    {
        /// <summary>
        /// 问题类别ID
        /// </summary>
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

using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///司机常见问题流程表
    ///</summary>
    [Serializable]
    [TableName("QuestionProcessFlow")]
    [PrimaryKey("Id")]
    public class QuestionProcessFlow
    {
        #region Public Properties
        /// <summary>
        /// Each row is one step in handling a question. Several rows may share a questionId, and
        /// updateTime orders them.
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 反馈表Id
        /// </summary>
        public Guid questionId { get; set; }


        /// <summary>
        /// 反馈状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 反馈状态描述
        /// </summary>
        public string statusMsg { get; set; }

        /// <summary>
        /// 对应处理人
        /// </summary>
        public string managerId { get; set; }

        /// <summary>
        /// 反馈相关内容
        /// </summary>
        public string remorks { get; set; }


        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime updateTime { get; set; }

        #endregion
    }
}

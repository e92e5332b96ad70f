using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("WS_JobUserQuestionnaireHistoryRecordLog")]
    [PrimaryKeyAttribute("Id")]
    public class WS_JobUserQuestionnaireHistoryRecordLog
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 任务主键
        /// </summary>
        public Guid jobId { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>
        public Guid userid { get; set; }
        /// <summary>
        /// 任务信息备注
        /// </summary>
        public string remorks { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime insertTime { get; set; }
    }
}

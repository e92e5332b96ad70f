/*
 * Maps rows of WS_JobUserQuestionnaireHistoryRecordLog, which hold a user's check-item and
 * question-option data with several timestamps. JobUserQuestionnaireHistoryRecordLogService uses
 * insertTime to limit a user's rows to the last week.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// The id key is not auto-incremented, so a value has to be set before an insert.
    /// </summary>
    [TableName("WS_JobUserQuestionnaireHistoryRecordLog")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class WS_JobUserQuestionnaireHistoryRecordLog
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userid { get; set; }

        /// <summary>
        /// 用户检测项与问题选项表
        /// </summary>       
        public string remark { get; set; }

        /// <summary>
        /// 预计到店时间
        /// </summary>
        public DateTime instoretime { get; set; }

        /// <summary>
        /// 插入时间
        /// </summary>
        public DateTime insertTime { get; set; }

        public DateTime instoresucctime { get; set; }
        public DateTime endCutCarTime { get; set; }
    }
}

/*
 * History entry tied to a job by the Guid jobId, with remarks, a creation time and a nullable
 * finishedTime that can stay empty.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("WS_JobHistoryRecordLog")]
    [PrimaryKeyAttribute("Id")]
    public class WS_JobHistoryRecordLog
    {
        public Guid id { get; set; }
        public Guid jobId { get; set; }
        public string remorks { get; set; }
        public DateTime createTime { get; set; }
        public DateTime? finishedTime { get; set; }
    }
}

/*
 * Schedule row tied to a job by jobId, with remarks, an integer status, a non-nullable startTime
 * and a nullable endTime.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("WS_JobScheduler")]
    [PrimaryKeyAttribute("Id")]
    public class WS_JobScheduler
    {
        public Guid id { get; set; }
        public Guid jobId { get; set; }
        public string remorks { get; set; }
        public int status { get; set; }
        public DateTime startTime { get; set; }
        public DateTime? endTime { get; set; }
    }
}

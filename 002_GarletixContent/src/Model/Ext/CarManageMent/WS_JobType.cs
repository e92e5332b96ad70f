using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("WS_JobType")]
    [PrimaryKeyAttribute("Id")]
    public class WS_JobType
    {
        /// <summary>
        /// Key of a job type. WS_Job.jobType holds this value to link a job to its type.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 任务类型名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 任务类型编码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 任务类型描述
        /// </summary>
        public string remorks { get; set; }
    }
}

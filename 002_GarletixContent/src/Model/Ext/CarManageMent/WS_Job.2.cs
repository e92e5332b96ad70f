/*
 * Job row mapped to the WS_Job table: name, code, a Guid jobType, two remark columns, an integer
 * status, an insert time and a nullable update time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("WS_Job")]
    [PrimaryKeyAttribute("Id")]
    public class WS_Job
    {
        public Guid id { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        public Guid jobType { get; set; }
        public string remorks2 { get; set; }
        public string remorks { get; set; }
        public int status { get; set; }
        public DateTime inserTime { get; set; }
        public DateTime? updateTime { get; set; }
    }
}

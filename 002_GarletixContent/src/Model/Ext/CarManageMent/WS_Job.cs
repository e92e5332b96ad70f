/*
 * Maps each row of the WS_Job table onto settable properties; the id key is declared without
 * auto-increment, and WS_JobService reads these rows newest first by updateTime.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    [TableName("WS_Job")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class WS_Job
    {
        public string reportid { get; set; }
        public string url { get; set; }
        public string remarkjson { get; set; }
        public string userid { get; set; }
        /// <summary> 
        /// 检测项列表 
        /// 序列化的测试项对象
        /// </summary> 
        public string remarks { get; set; }

        public DateTime updateTime { get; set; }
        public string remarkimg { get; set; }

    }
}

/*
 * Holds a driver's last known position as a WorkerPoint table row, plus a separate one-string
 * point shape for map display. Only WorkerPoint carries the table attributes.
 */
using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    [Serializable, TableName("WorkerPoint"), PrimaryKey("Id")]
    public class WorkerPoint
    {
        /// <summary>
        /// id
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 司机ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 当前经度
        /// </summary>
        public decimal lng { get; set; }

        /// <summary>
        /// 当前纬度
        /// </summary>
        public decimal lat { get; set; }

        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime updateTime { get; set; }

        /// <summary>
        /// 可见性
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// Plain int code; no values are defined in this class.
        /// </summary>
        public int workerType { get; set; }

        public string city { get; set; }
    }

    /// <summary>
    /// Has no TableName or PrimaryKey attributes, unlike WorkerPoint.
    /// </summary>
    public class VisualMapWorkerPoint
    {
        /// <summary>
        /// Both coordinates in one string, unlike the separate decimal lng and lat on WorkerPoint.
        /// </summary>
        public string lnglat { get; set; }
    }

}

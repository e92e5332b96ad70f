/*
 * Serializable record for the DeviceLogInfo table storing one log entry from a device: the user
 * and device Guids, a device detail string, a leavel string, the content, and create and update
 * times.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DeviceLogInfo")]
    [PrimaryKey("Id")]
    public class DeviceLogInfo
    {
        public Guid id { get; set; }
        public Guid userid { get; set; }
        public Guid deviceid { get; set; }
        public string deviceDetailInfo { get; set; }
        public string leavel { get; set; }
        public string content { get; set; }
        public DateTime createTime { get; set; }
        public DateTime? updateTime { get; set; }
        /// <summary>
        /// 关键字（清理11个月之前的日志）
        /// </summary>
        public string remorks { get; set; }
        public string remorks2 { get; set; }
    }
}

/*
 * Serializable record for the FeedBackProcessDetail table, one processing step on the feedback
 * item found by feedbackId. Each row holds the manager id as a string, a status code, its message
 * and an update time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 客户反馈过程处理明细
    /// </summary>
    [Serializable]
    [TableName("FeedBackProcessDetail")]
    [PrimaryKey("Id")]
    public class FeedBackProcessDetail
    {
        public Guid id { get; set; }
        public Guid feedbackId { get; set; }
        public string managerId { get; set; }
        public string statusMsg { get; set; }
        public int status { get; set; }
        public string remorks { get; set; }
        public DateTime updateTime { get; set; }
    }
}

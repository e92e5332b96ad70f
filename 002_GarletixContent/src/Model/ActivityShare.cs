/*
 * Serializable record for the ActivityShare table: one row per share entry, keyed by a Guid id and
 * tied to a user by userId, with contact fields, an areas string, a status code, an integer
 * shareTotalTime and timestamps.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("ActivityShare")]
    [PrimaryKey("Id")]
    public class ActivityShare
    {
        public Guid id { get; set; }
        public Guid userId { get; set; }
        public string tel { get; set; }
        public string name { get; set; }
        public Guid? userDiscountId { get; set; }
        public string areas { get; set; }
        public string openId { get; set; }
        /// <summary>
        /// 0未完成/1已完成/2失败
        /// </summary>
        public int status { get; set; }
        public int shareTotalTime { get; set; }
        public DateTime createTime { get; set; }
        /// <summary>
        /// Nullable, unlike createTime, so a row can exist with no finish time.
        /// </summary>
        public DateTime? finishedTime { get; set; }
        public string remorks { get; set; }
        public string remorks2 { get; set; }
    }
}

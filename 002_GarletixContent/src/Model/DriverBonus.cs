/*
 * Serializable record for the DriverBonus table holding a driver user's bonus amount, an order
 * count, a level, a status code, and create and finish times.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverBonus")]
    [PrimaryKey("Id")]
    public class DriverBonus
    {
        public Guid id { get; set; }
        public Guid userId { get; set; }
        public decimal amount { get; set; }
        public int orderCount { get; set; }
        public int status { get; set; }
        public int level { get; set; }
        public DateTime createTime { get; set; }
        public DateTime? finishedTime { get; set; }
    }
}

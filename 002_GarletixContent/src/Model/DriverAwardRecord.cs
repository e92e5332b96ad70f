/*
 * Serializable record for the DriverAwardRecord table holding one award for a driver user, with
 * the award amount, a totalBalance figure, and the driver's name and tel. Two status codes sit
 * alongside: applyStatus for the application and dealStatus for the review.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverAwardRecord")]
    [PrimaryKey("Id")]
    public class DriverAwardRecord
    {
        public Guid id { get; set; }
        public Guid userId { get; set; }
        public decimal awardAmount { get; set; }
        public string name { get; set; }
        public string tel { get; set; }
        public decimal totalBalance { get; set; }
        /// <summary>
        /// 0待申请/1已申请
        /// </summary>
        public int applyStatus { get; set; }
        /// <summary>
        /// 审核状态：0待审核/1同意/2不同意
        /// </summary>
        public int dealStatus { get; set; }
        public string reason { get; set; }
        public string remark { get; set; }
        public DateTime createTime { get; set; }
        public DateTime? dealTime { get; set; }
    }
}

/*
 * Declares two serializable records. EndorserCorrelation links a user to an endorser by two
 * nullable Guids. UserCorrelationByEndrserId is keyed by userId and carries a user's name, tel,
 * creation time, total amount, order count and finished-order count.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// AppUser 背书人信息表也可以称之推荐人或者邀请码
    /// </summary>
    [Serializable]
    [TableName("EndorserCorrelation")]
    [PrimaryKey("Id")]
    public class EndorserCorrelation
    {
        public Guid id { get; set; }
        public Guid? endorserId { get; set; }
        public Guid? userId { get; set; }
    }
    [Serializable]
    [TableName("UserCorrelationByEndrserId")]
    [PrimaryKey("userId")]
    public class UserCorrelationByEndrserId
    {
        public Guid userId { get; set; }
        public string name { get; set; }
        public string tel { get; set; }
        public DateTime createTime { get; set; }
        public decimal totalAmount { get; set; }
        public int orderCount { get; set; }
        public int finishedOrderCount { get; set; }
    }
}

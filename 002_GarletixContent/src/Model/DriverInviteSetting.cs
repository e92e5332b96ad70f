/*
 * Serializable record for the DriverInviteSetting table giving an amount per area id string and
 * car type Guid. The amount comes with a finished-order count and a finished-order amount, plus a
 * status and a creation time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverInviteSetting")]
    [PrimaryKey("Id")]
    public class DriverInviteSetting
    {
        public Guid id { get; set; }
        public string areaId { get; set; }
        public decimal amount { get; set; }
        public int finishedOrderCount { get; set; }
        public decimal finishedOrderAmount { get; set; }
        public int status { get; set; }
        public string remorks { get; set; }
        public DateTime createTime { get; set; }
        public Guid carTypeId { get; set; }
    }
}

/*
 * Serializable record for the DriverInviteCorrelation table linking a user Guid and an
 * inviteUserId Guid to a DriverInviteSetting row.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverInviteCorrelation")]
    [PrimaryKey("Id")]
    public class DriverInviteCorrelation
    {
        public Guid id { get; set; }
        public Guid userId { get; set; }
        public Guid inviteUserId { get; set; }
        public Guid driverInviteSettingId { get; set; }
        public string remorks { get; set; }
    }
}

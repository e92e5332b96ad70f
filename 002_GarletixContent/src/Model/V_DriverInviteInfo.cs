/*
 * Flattens one invite record into a single row: user columns, some prefixed dbo_User_, then invite
 * correlation and invite setting columns with their own prefixes. The row is keyed by dbo_User_id
 * rather than Id.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("V_DriverInviteInfo")]
    [PrimaryKeyAttribute("dbo_User_id")]
    public class V_DriverInviteInfo
    {

        public Guid dbo_User_id { get; set; }

        public string name { get; set; }

        public string tel { get; set; }

        public string city { get; set; }

        public Int32 sex { get; set; }

        public Int32 dbo_User_status { get; set; }

        public Int32 carType { get; set; }

        public string carNo { get; set; }

        public string uniqCode { get; set; }

        public DateTime updateTime { get; set; }

        /// <summary>
        /// DriverInviteCorrelation_id and the DriverInviteCorrelation property further down are two
        /// separate Guid members, and setting one leaves the other unchanged.
        /// </summary>
        public Guid DriverInviteCorrelation_id { get; set; }

        public Guid userId { get; set; }

        public Guid inviteUserId { get; set; }

        public Guid driverInviteSettingId { get; set; }

        public Guid DriverInviteCorrelation { get; set; }

        /// <summary>
        /// areaId is a string while carTypeId is a Guid, so the two keys hold different types.
        /// </summary>
        public string areaId { get; set; }

        public Guid carTypeId { get; set; }

        public decimal amount { get; set; }

        public Int32 DriverInviteSetting_Status { get; set; }

        public string DriverInviteSetting_remorks { get; set; }


    }
}

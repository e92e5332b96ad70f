using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    /// <summary>
    /// Records one sign-in against an invitation through inviteId. It mirrors the area code kept in
    /// DriverInviteRecord.
    /// </summary>
    [Serializable, TableName("DriverSignInRecord"), PrimaryKey("Id")]
    public class DriverSignInRecord
    {

        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 司机Id
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 邀约记录Id
        /// </summary>
        public Guid inviteId { get; set; }

        /// <summary>
        /// 签到区域
        /// </summary>
        public int signInArea { get; set; }

        /// <summary>
        /// 签到时间
        /// </summary>
        public DateTime? signInTime { get; set; }

        /// <summary>
        /// 签到状态(0未签到，1签到成功，2签到失败)
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 签到人
        /// </summary>
        public string signInUser { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

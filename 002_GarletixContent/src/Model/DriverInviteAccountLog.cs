/*
 * Serializable record for the DriverInviteAccountLog table, one ledger line per invite-related
 * amount for a user, with a second user Guid, inviteUserId. The type code tells which kind of
 * movement the line is, applyStatus and dealStatus track withdrawal, and totalBalance stores a
 * balance figure on the row itself.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverInviteAccountLog")]
    [PrimaryKey("Id")]
    public class DriverInviteAccountLog
    {
        public Guid id { get; set; }
        public Guid userId { get; set; }
        public Guid inviteUserId { get; set; }
        public decimal amount { get; set; }
        /// <summary>
        /// 1：注册邀请奖励
        /// 2.提现
        /// 3.绩效订单完成奖励
        /// 4.关联车单完成奖励
        /// 5.车单奖励
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 0待提现/1已提现
        /// </summary>
        public int applyStatus { get; set; }
        /// <summary>
        /// 审核状态：0待审核/1提现成功/2提现失败
        /// </summary>
        public int dealStatus { get; set; }
        public decimal totalBalance { get; set; }
        public string reason { get; set; }
        public DateTime createTime { get; set; }
        public DateTime? dealTime { get; set; }
        public string remark { get; set; }
    }
}

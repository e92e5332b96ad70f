using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// A VIP grant held by a user, usable from startTime to endTime and linked to the item and
    /// package it came from.
    /// </summary>
    [TableName("UserVIPSettingCorrelation")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserVIPSettingCorrelation
    {
        /// <summary>
        /// Primary key of the grant.
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 拥有会员服务的用户ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// UserVIPSetting.Id
        /// </summary>
        public Guid userVIPSettingId { get; set; }

        /// <summary>
        /// UserVIPGroupSetting.Id
        /// </summary>
        public Guid userVIPGroupSettingId { get; set; }

        /// <summary>
        /// 可用起始日期
        /// </summary>
        public DateTime startTime { get; set; }

        /// <summary>
        /// 可用结束日期
        /// </summary>
        public DateTime endTime { get; set; }

        /// <summary>
        /// 会员服务天数
        /// </summary>
        public decimal serviceDays { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 1.心悦会员 2.城市会员
        /// </summary>
        public int orderTypes { get; set; }

        /// <summary>
        /// 城市会员ID
        /// </summary>
        public string capatity { get; set; }
    }
}

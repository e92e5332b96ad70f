using System;
using System.Collections.Generic;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 推荐人表
    /// </summary>
    [Serializable]
    [TableName("UserInviter")]
    [PrimaryKey("Id")]
    public class UserInviter
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 昵称/姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string pwd { get; set; }

        /// <summary>
        /// 提现密码
        /// </summary>
        public string withdrawPwd { get; set; }

        /// <summary>
        /// 盐值
        /// </summary>
        public string salt { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        /// 归属区域
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 所属城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int sex { get; set; }

        /// <summary>
        /// 状态（0、离线;1.在线）
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 手机唯一标识单号
        /// </summary>
        public string mobileId { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool isLock { get; set; }
        /// <summary>
        /// 总余额
        /// </summary>
        public decimal totalBalance { get; set; }
        /// <summary>
        /// 在途资金
        /// </summary>
        public decimal onBalance { get; set; }
        /// <summary>
        /// 累计结算合作金额
        /// </summary>
        public decimal orderAmount { get; set; }
        /// <summary>
        /// 获取下级用户数据
        /// </summary>
        [Ignore()]
        public List<UserInviter> sunList { get; set; }
        /// <summary>
        /// 推荐订单数量
        /// </summary>
        public int orderCount { get; set; }

        /// <summary>
        /// 粉丝数量
        /// </summary>
        public int childUserCount { get; set; }

        /// <summary>
        /// 获取时间
        /// </summary>
        public DateTime? updateTime { get; set; }
        /// <summary>
        /// 级别
        /// </summary>
        public int userLevel { get; set; }

        /// <summary>
        /// Both payment ids are Guid?, so null means that account is not bound. The two never
        /// depend on each other.
        /// </summary>
        public Guid? openid_wx { get; set; }

        public Guid? openid_zfb { get; set; }


        /// <summary>
        /// payPwd sits beside pwd and withdrawPwd as another separate string. Only one salt column
        /// exists for all of them.
        /// </summary>
        public string payPwd { get; set; }

        /// <summary>
        /// bankName and bankNo here are profile data. Each withdrawal also copies its own bank
        /// fields into PartnerWithdrawInviter.
        /// </summary>
        public string bankName { get; set; }


        /// <summary>
        /// Stored as a string so leading zeros and long numbers stay intact.
        /// </summary>
        public string bankNo { get; set; }

        /// <summary>
        /// firstParent and secondParent are non-nullable, so Guid.Empty marks no parent. Queries
        /// for top-level users must test for Guid.Empty, not null.
        /// </summary>
        public Guid firstParent { get; set; }
        public Guid secondParent { get; set; }

        /// <summary>
        /// channelUser is a plain int. No values are defined in this class.
        /// </summary>
        public int channelUser { get; set; }
    }
}

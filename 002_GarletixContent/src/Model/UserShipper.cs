/*
 * Maps the UserShipper table to a serializable class. It holds one account's login, withdrawal and
 * payment secrets, contact and area data, lock state, balances, level, third-party login ids and
 * channel attribution strings. Every property except sunList has no mapping attribute.
 */
using System;
using System.Collections.Generic;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [TableName("UserShipper")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserShipper
    {
        public Guid id { get; set; }
        public string name { get; set; }
        public string tel { get; set; }
        /// <summary>
        /// The login password sits next to salt and is kept apart from withdrawPwd and payPwd.
        /// </summary>
        public string pwd { get; set; }
        public string withdrawPwd { get; set; }
        public string salt { get; set; }
        public string avatar { get; set; }
        public string areaName { get; set; }
        public string city { get; set; }

        /// <summary>
        /// /// 1.女;2.男
        /// </summary>
        public int sex { get; set; }
        /// <summary>
        /// Plain integer status, with no coded values listed here, unlike sex and userLevel.
        /// </summary>
        public int status { get; set; }
        public DateTime createTime { get; set; }
        public int shareCount { get; set; }
        public string mobileId { get; set; }
        /// <summary>
        /// 锁定账户
        /// </summary>
        public bool isLock { get; set; }
        /// <summary>
        /// Message text kept beside the isLock flag.
        /// </summary>
        public string lockMsg { get; set; }
        /// <summary>
        /// Decimal, so currency stays exact. totalBalance and onBalance are separate columns, and
        /// nothing here links their values.
        /// </summary>
        public decimal totalBalance { get; set; }
        public decimal onBalance { get; set; }
        /// <summary>
        /// Ignore keeps this list of UserShipper objects out of the column mapping that the other
        /// properties follow.
        /// </summary>
        [Ignore]
        public System.Collections.Generic.List<Model.UserShipper> sunList { get; set; }
        /// <summary>
        /// Nullable, unlike createTime, so a row can exist with no update time.
        /// </summary>
        public DateTime? updateTime { get; set; }
        /// <summary>
        /// 1 铜牌  2银牌 3金牌 4钻石
        /// </summary>
        public int userLevel { get; set; }

        /// <summary>
        /// 不能为空，微信第三方登录
        /// </summary>
        public Guid? openid_wx { get; set; }

        /// <summary>
        /// 不能为空，支付宝第三方登录
        /// </summary>
        public Guid? openid_zfb { get; set; }

        /// <summary>
        /// 不能为空，苹果第三方登录
        /// </summary>
        public string openid_apple { get; set; }

        /// <summary>
        /// 支付密码
        /// </summary>
        public string payPwd { get; set; }
        /// <summary>
        /// A non-nullable Guid, so it always holds some value, unlike the nullable third-party
        /// login ids.
        /// </summary>
        public Guid SpecialBusinessId { get; set; }
        /// <summary>
        /// 指定搬运师Id
        /// </summary>
        public Guid SpecialWorkerId { get; set; }
        /// <summary>
        /// 最近一次上班时间
        /// </summary>
        public DateTime? HeartWorkTime { get; set; }

        /// <summary>
        /// 微信小程序第三方登录
        /// </summary>
        public string miniOpenid { get; set; }
        /// <summary>
        /// 渠道编码：M 21充值 
        /// </summary>
        public string channel { get; set; }
        /// <summary>
        /// 渠道类型: 21微众代、231RC-10、231RC-5；（费用根据渠道获取（逗号隔开））
        /// </summary>
        public string channelType { get; set; }
        /// <summary>
        /// 渠道位置：登录页、代叫成功页、取消页、定价页；（费用根据渠道获取（逗号隔开））；
        /// </summary>
        public string channelPos { get; set; }
        /// <summary>
        /// 渠道生成唯一标识：每一个入口都有一个唯一标识；
        /// 官网需生成一个账户，即一个sourceid；
        /// </summary>
        public string SourceID { get; set; }
        public int orderCount { get; set; }
        /// <summary>
        /// IP
        /// </summary>
        public string Ip { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// One Alipay login profile tied to a local user by userid. It is keyed on the provider by
    /// alipayuser_id.
    /// </summary>
    [Serializable, TableName("LoginByThridPartyAliPay"), PrimaryKey("Id")]
    public class LoginByThridPartyAliPay
    {
        /// <summary>
        /// 编号
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public Guid userid { get; set; }
        /// <summary>
        /// alipayuser_id
        /// </summary>
        public string alipayuser_id { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        /// 省份
        /// </summary>
        public string province { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        public string nick_name { get; set; }

        /// <summary>
        /// is_student_certified
        /// </summary>
        public string is_student_certified { get; set; }
        /// <summary>
        /// user_type
        /// </summary>
        public string user_type { get; set; }
        /// <summary>
        /// user_status
        /// </summary>
        public string user_status { get; set; }
        /// <summary>
        /// is_certified
        /// </summary>
        public string is_certified { get; set; }
        /// <summary>
        /// gender
        /// </summary>
        public string gender { get; set; }
        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks2 { get; set; }
    }
}

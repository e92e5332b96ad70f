using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Payout account of a user. bankName and bankNo hold either bank or Alipay values depending on
    /// type, so read type before interpreting them.
    /// </summary>
    [Serializable]
    [TableNameAttribute("UserBank")]
    [PrimaryKeyAttribute("Id")]
    public class UserBank
    {

        public Guid id { get; set; }

        /// <summary>
        /// Per the userType comment, this points to a user when userType is 1 and to an account
        /// when it is 2.
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 银行名称或支付宝
        /// </summary>
        public string bankName { get; set; }

        /// <summary>
        /// 银行卡号或支付宝账号
        /// </summary>
        public string bankNo { get; set; }

        public string userName { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime addTime { get; set; }

        /// <summary>
        /// 1为银行卡，2为支付宝
        /// </summary>
        public Int32 type { get; set; }

        /// <summary>
        /// 可更换持卡人名称
        /// </summary>
        public string nickName { get; set; }

        /// <summary>
        /// 1为用户，2为账户
        /// </summary>
        public int userType { get; set; }

    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Maps the V_DriverBonusDetail view: bonus amounts per user, with creation time and payout
    /// status.
    /// </summary>
    [Serializable]
    [TableNameAttribute("V_DriverBonusDetail")]
    [PrimaryKeyAttribute("Id")]
    public class V_DriverBonusDetail
    {

        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime createTime { get; set; }

        /// <summary>
        /// 货运红包的金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 0【暂未发放】 1【已发放】
        /// </summary>
        public Int32 status { get; set; }


    }
}

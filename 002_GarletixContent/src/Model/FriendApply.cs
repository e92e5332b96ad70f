using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 报备表
    /// </summary>
    [Serializable]
    [TableName("FriendApply")]
    [PrimaryKey("Id")]
    public class FriendApply
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 司机ID
        /// </summary>
        public Guid workerId { get; set; }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string friendName { get; set; }

        /// <summary>
        /// 联系人手机号
        /// </summary>
        public string friendTel { get; set; }

        /// <summary>
        /// 联系人身份证
        /// </summary>
        public string friendIdCard { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}

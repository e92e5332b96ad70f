using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单拒单记录
    /// </summary>
    [TableName("OrderRefuseLog")]
    [Serializable]
    [PrimaryKey("Id")]
    public class OrderRefuseLog
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 拒单用户
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 用户类型 2接单端 3服务者端
        /// </summary>
        public int UserType { get; set; }

        /// <summary>
        /// 拒单原因ID，0为自填
        /// </summary>
        public int RefuseId { get; set; }

        /// <summary>
        /// 自填拒单原因
        /// </summary>
        public string RefuseContent { get; set; }

        /// <summary>
        /// 拒单时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 拒单人姓名
        /// </summary>
        [Ignore]
        public string Name { get; set; }

        /// <summary>
        /// 拒单人手机号
        /// </summary>
        [Ignore]
        public string Tel { get; set; }

        /// <summary>
        /// 拒单人认证状态
        /// </summary>
        [Ignore]
        public int BaseInfoStatus { get; set; }

        /// <summary>
        /// 拒单人是否会员
        /// </summary>
        [Ignore]
        public bool IsVipUser { get; set; }
    }
}

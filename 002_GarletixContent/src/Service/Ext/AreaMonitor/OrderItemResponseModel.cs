using System.Collections.Generic;

namespace Garletix.Content.Service.Ext.AreaMonitor
{
    /// <summary>
    /// Order detail for area handling. Both worker lists start empty, so callers can add to them
    /// without a null check. Imgs has no initializer, so it starts null.
    /// </summary>
    public class OrderItemResponseModel
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 工种
        /// </summary>
        public string WorkerTypeName { get; set; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal OrderAmount { get; set; }
        /// <summary>
        /// 订单类型
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 分润金额
        /// </summary>
        public decimal ProfitAmount { get; set; }
        /// <summary>
        /// 需求人数
        /// </summary>
        public int PeopleCount { get; set; }
        /// <summary>
        /// 服务时间
        /// </summary>
        public string ServiceTime { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Notice { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public string[] Imgs { get; set; }
        /// <summary>
        /// 刷新时间
        /// </summary>
        public string LastHandleTime { get; set; }
        /// <summary>
        /// 可派单金额
        /// </summary>
        public decimal CanDistributeOrderAmount { get; set; }
        /// <summary>
        /// 是否可以派单
        /// </summary>
        public bool IsDistributeOrderAmount { get; set; }
        /// <summary>
        /// 是否需要被锁定
        /// </summary>
        public bool IsAreaUserLock { get; set; }
        /// <summary>
        /// 分单规则
        /// </summary>
        public string CommissionRemark { get; set; }
        /// <summary>
        /// 能派单的工人
        /// </summary>
        public List<CanServiceMember> CanServiceMemberList { get; set; } = new List<CanServiceMember>();
        /// <summary>
        /// 已派单的工人
        /// </summary>
        public List<CanServiceMember> ServiceMemberList { get; set; } = new List<CanServiceMember>();
        /// <summary>
        /// 能派单的工人
        /// </summary>
        public class CanServiceMember
        {
            /// <summary>
            /// 会员ID
            /// </summary>
            public string UserId { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 电话
            /// </summary>
            public string Mobile { get; set; }
            /// <summary>
            /// 距离
            /// </summary>
            public decimal Rate { get; set; }
            /// <summary>
            /// 距离
            /// </summary>
            public string Distance { get; set; }
            /// <summary>
            /// 已派单金额
            /// </summary>
            public decimal DistributeAmount { get; set; }
            
        }
    }
}

using Garletix.Content.Model;

namespace Garletix.Content.ResponseModel
{
    /// <summary>
    /// Status and times are preformatted strings. amountType holds 1, 2 or 3 and IsMatchOrder holds
    /// 0 or 1, both as strings, so compare them as text.
    /// </summary>
    public class Console_Order_List
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 发单人手机号
        /// </summary>
        public string shipperTel { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 预约时间
        /// </summary>
        public string bookTime { get; set; }

        /// <summary>
        /// 工资总金额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 工资基础单价（元/小时）
        /// </summary>
        public decimal initOnePrice { get; set; }

        /// <summary>
        /// 起始地
        /// </summary>
        public string startAddress { get; set; }

        /// <summary>
        /// 目的地
        /// </summary>
        public string endAddress { get; set; }

        /// <summary>
        /// 区县名称
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 商圈名称
        /// </summary>
        public string businessName { get; set; }

        /// <summary>
        /// 上门费类型:1-全额上门费,2-部分上门费,3-无上门费
        /// </summary>
        public string amountType { get; set; }

        /// <summary>
        /// 0非订单匹配 1订单匹配
        /// </summary>
        public string IsMatchOrder { get; set; }

        /// <summary>
        /// 跟进人员
        /// </summary>
        public string FollowUser { get; set; }

        /// <summary>
        /// 对应职位暂停时的显示
        /// </summary>
        public string JobName { get; set; }

        /// <summary>
        /// 是否可以退款
        /// </summary>
        public bool CanRefund { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext
{
    /// <summary>
    /// 工服订单
    /// </summary>
    [TableName("WorkClothesOrder")]
    [Serializable]
    [PrimaryKey("Id")]
    public class WorkClothesOrder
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
        /// 购买用户
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 工服ID
        /// </summary>
        public int WorkClothesId { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Sku { get; set; }

        /// <summary>
        /// 购买数量
        /// </summary>
        public int BuyCount { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public WorkClothesOrderStatusEnum Status { get; set; }

        /// <summary>
        /// 物流单号
        /// </summary>
        public string LogisticsOrderNo { get; set; }

        /// <summary>
        /// 收货人
        /// </summary>
        public string Receiver { get; set; }

        /// <summary>
        /// 收货电话
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 收货区域
        /// </summary>
        public string Area { get; set; }

        /// <summary>
        /// 详细地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 下单日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

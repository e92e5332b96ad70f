/*
 * Carries an order number and a list of per-user amounts, with each ItemModel pairing a user id
 * and a decimal amount.
 */
using System.Collections.Generic;

namespace Garletix.Content.Service.Ext.AreaMonitor
{
    public class DistributeOrderAmountRequestModel
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 分配数据
        /// </summary>
        public List<ItemModel> List { get; set; }
        
        /// <summary>
        /// Nested, so code outside refers to it as DistributeOrderAmountRequestModel.ItemModel.
        /// </summary>
        public class ItemModel
        {
            /// <summary>
            /// 工友用户ID
            /// </summary>
            public string UserId { get; set; }
            /// <summary>
            /// 金额
            /// </summary>
            public decimal Amount { get; set; }
        }
    }
}

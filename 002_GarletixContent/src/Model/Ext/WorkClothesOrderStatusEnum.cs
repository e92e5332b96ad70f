using System.ComponentModel;

namespace Garletix.Content.Model.Ext
{
    #region 工作服订单

    /// <summary>
    /// 工作服订单状态
    /// </summary>
    public enum WorkClothesOrderStatusEnum
    {
        /// <summary>
        /// 待支付
        /// </summary>
        [Description("待支付")]
        待支付 = 0,
        /// <summary>
        /// 待发货
        /// </summary>
        [Description("待发货")]
        待发货 = 1,
        /// <summary>
        /// 已发货
        /// </summary>
        [Description("已发货")]
        已发货 = 100,

        /// <summary>
        /// 已签收
        /// </summary>
        [Description("已签收")]
        已签收 = 200,
    }
    #endregion
}

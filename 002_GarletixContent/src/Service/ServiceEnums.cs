namespace Garletix.Content.Service
{
    /// <summary>
    /// 订单状态(Order.status)：1xxxx搬家 2xxxx货运 3xxxx师傅
    /// </summary>
    public enum OrderStatus
    {
        /// <summary>
        /// 待抢单
        /// </summary>
        待抢单 = 0,
        Wait = 0,
        /// <summary>
        /// 待确认议价
        /// </summary>
        Confirming = -4,
        /// <summary>
        /// 师傅已抢单
        /// </summary>
        已接单 = 30100,
        /// <summary>
        /// 待支付
        /// </summary>
        待司机支付运费佣金 = 30601,
        /// <summary>
        /// 订单完成
        /// </summary>
        已完成 = 30800,
        /// <summary>
        /// 可开发票的已支付状态：搬家 11000/11200，货运 20700/20800，师傅 30700/30800
        /// </summary>
        NoReceived = 11000,
        Success = 11200,
        Timeout = 20700,
        NoReceivedConfirm = 20800,
        SuccessConfirm = 30700,
        TimeoutConfirm = 30800,
        /// <summary>
        /// 推广订单筛选：已确认(status=8)、已退款(货主取消)、直连(status 1-7)
        /// </summary>
        ForSure = 8,
        Refunded = 100,
        DirectConnection = 101
    }

    /// <summary>
    /// 各类订单的完成状态
    /// </summary>
    public enum OrderStatusEnum
    {
        已结算 = 11200,
        司机端完成 = 20800,
        订单完成 = 30800
    }

    /// <summary>
    /// 订单取消状态(Order.cancelStatus) 0未取消 1货主取消 2司机取消 3系统取消 4后台取消
    /// </summary>
    public enum CancelStatus
    {
        No = 0,
        货主取消 = 1,
        CancelByClient = 1,
        系统取消 = 3,
        CancelByTimeOut = 3,
        后台取消 = 4,
        WorkerAutoCancel = 4
    }

    /// <summary>
    /// 师傅订单状态
    /// </summary>
    public enum DriverJobOrderStatus
    {
        /// <summary>
        /// 到达现场
        /// </summary>
        ConfirmArrived = 30401
    }

    /// <summary>
    /// 师傅单结束状态
    /// </summary>
    public enum TransporterStatus
    {
        已取消 = -2,
        已拒绝 = 30404,
        已完成 = 30800
    }

    /// <summary>
    /// 订单类型(Order.OrderTypes) 3师傅
    /// </summary>
    public enum OrderCategoryEnum
    {
        小件运输 = 3
    }

    /// <summary>
    /// 报表终端类型 2摩托车
    /// </summary>
    public enum CarTypePtion
    {
        摩托车 = 2
    }

    /// <summary>
    /// 师傅套餐
    /// </summary>
    public enum WorkerPackageType
    {
        Eleven = 11
    }

    /// <summary>
    /// 认证状态(UserDriverJobCheck.status) 0未审核 1审核通过 2审核不通过 3自行取消
    /// </summary>
    public enum JobCheckStatus
    {
        BaseToCheck = 0,
        CheckSuccess = 1,
        CancelOneSelf = 3
    }

    /// <summary>
    /// 审核状态 2同意
    /// </summary>
    public enum ApplyStatus
    {
        Passed = 2,
        Success = 2
    }

    /// <summary>
    /// 提现账户的用户类型(UserBank.userType) 1用户
    /// </summary>
    public enum AliPayUserType
    {
        User = 1
    }

    /// <summary>
    /// 保证金提取审核状态 1待审核 2同意 3拒绝
    /// </summary>
    public enum BondApplyWithdrawStatusEnum
    {
        Create = 1,
        NoPass = 3
    }

    /// <summary>
    /// 保证金提取处理状态 1未转账 2已转账 3转账失败
    /// </summary>
    public enum BondDealWithdrawStatusEnum
    {
        WeiZhuanZhang = 1,
        Success = 2,
        NoPass = 3,
        Fail = 3
    }

    /// <summary>
    /// 师傅保证金状态 0待缴纳 1已缴纳 2缴纳失败 3申请提取中
    /// </summary>
    public enum WorkerBondStatus
    {
        UnPaid = 0,
        Paid = 1,
        Withdraw = 3
    }

    /// <summary>
    /// 提现账户的用户类型(UserBank.userType) 3师傅
    /// </summary>
    public enum BankTypeEnum
    {
        AliAccount = 3
    }

    /// <summary>
    /// 提现账户类型(UserBank.type) 1银行卡 2支付宝
    /// </summary>
    public enum PayTypeEnum
    {
        ZhiFuBao = 2
    }
}

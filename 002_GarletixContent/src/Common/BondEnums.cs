namespace Garletix.Content.Common
{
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

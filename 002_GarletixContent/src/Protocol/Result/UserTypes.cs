namespace Garletix.Protocol.Result
{
    /// <summary>
    /// 登录令牌的用户类型(LoginToken.userType) 1用户 2司机
    /// </summary>
    public enum UserTerminalType
    {
        User = 1,
        Driver = 2
    }

    /// <summary>
    /// 第三方登录方式 1微信 2支付宝 3苹果
    /// </summary>
    public enum ThirdPartyType
    {
        WX = 1
    }

    /// <summary>
    /// 用户等级(userLevel)
    /// </summary>
    public enum UserLevelType
    {
        VIP = 1
    }
}

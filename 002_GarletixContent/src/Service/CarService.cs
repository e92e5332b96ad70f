namespace Garletix.Content.Service
{
    /// <summary>
    /// 车辆相关类型
    /// </summary>
    public class CarService
    {
        /// <summary>
        /// 登录令牌的用户类型(LoginToken.userType)
        /// </summary>
        public enum ApplyType
        {
            /// <summary>
            /// 师傅
            /// </summary>
            WorkerUser = 3
        }

        /// <summary>
        /// 第三方登录方式
        /// </summary>
        public enum LoginType
        {
            /// <summary>
            /// 支付宝
            /// </summary>
            Alipay = 2,
            /// <summary>
            /// 苹果
            /// </summary>
            Apple = 3
        }
    }
}

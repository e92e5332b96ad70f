namespace Garletix.Content
{
    /// <summary>
    /// 枚举
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 进场抢单记录的用户类型(EnterSnapRecord.UserType)
        /// </summary>
        public enum enumUserType
        {
            /// <summary>
            /// 维修
            /// </summary>
            maintenance = 1
        }
    }
}

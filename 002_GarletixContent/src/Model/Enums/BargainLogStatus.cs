namespace Garletix.Content.Model.Enums
{
    /// <summary>
    /// 余额流水状态（BargainLog.status）
    /// </summary>
    public enum BargainLogStatus
    {
        /// <summary>
        /// 失败
        /// </summary>
        fail = 0,

        /// <summary>
        /// 成功
        /// </summary>
        success = 1,
    }
}

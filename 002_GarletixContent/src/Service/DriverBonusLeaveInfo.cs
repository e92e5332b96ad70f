namespace Garletix.Content.Service
{
    /// <summary>
    /// One bonus tier: its level number, the finished orders needed to reach it, and its amount.
    /// </summary>
    public class DriverBonusLeaveInfo 
    {
        /// <summary>
        /// 奖励等级
        /// </summary>
       public int bonusLeave { get; set; }
        /// <summary>
        /// 完成订单数量
        /// </summary>
        public int finishedOrderCount { get; set; }

        /// <summary>
        /// 奖励金额
        /// </summary>
        public decimal bonusAmount { get; set; }
    }
}

using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 每月代驾师注册（含离线、在线）数 日期不生效 只有月份 条数
    /// </summary>
    public class EveryMonthRegister
    {
        /// <summary>
        /// Registration count for one month; only the month counts, not the day.
        /// </summary>
        public int everyMonthRegisterCount { get; set; }

       
    }
}

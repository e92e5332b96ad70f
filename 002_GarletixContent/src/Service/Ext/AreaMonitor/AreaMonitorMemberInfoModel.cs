namespace Garletix.Content.Service.Ext.AreaMonitor
{
    /// <summary>
    /// Member summary. Status starts at 0 until it is set.
    /// </summary>
    public class AreaMonitorMemberInfoModel
    {
        /// <summary>
        /// id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 成员状态
        /// </summary>
        public int Status { get; set; } = 0;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName { get; set; }
    }
}

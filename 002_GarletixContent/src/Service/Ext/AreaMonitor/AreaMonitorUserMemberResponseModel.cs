namespace Garletix.Content.Service.Ext.AreaMonitor
{
    /// <summary>
    /// Per-user entry for area members. Rate is numeric and Distance is text. Labels is null unless
    /// it is assigned.
    /// </summary>
    public class AreaMonitorUserMemberResponseModel
    {
        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public int Age { get; set; }
        /// <summary>
        /// 完成订单量
        /// </summary>
        public int CompleteOrderCount { get; set; }
        /// <summary>
        /// 标签
        /// </summary>
        public string[] Labels { get; set; }
        /// <summary>
        /// 区域成员
        /// </summary>
        public bool IsMember { get; set; }
        /// <summary>
        /// 是否工作中
        /// </summary>
        public bool IsWorking { get; set; }
        /// <summary>
        /// 距离
        /// </summary>
        public decimal Rate { get; set; }
        /// <summary>
        /// 距离
        /// </summary>
        public string Distance { get; set; }
        
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Notice pushed to drivers; reciveType is a string code, and area narrows the audience when
    /// the type is the regional one.
    /// </summary>
    [TableName("Reminder")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Reminder
    {
        /// <summary>
        /// 订单提醒ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 订单提醒内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 订单提醒创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 订单提醒开始时间
        /// </summary>
        public DateTime startTime { get; set; }

        /// <summary>
        /// 订单提醒结束时间
        /// </summary>
        public DateTime endTime { get; set; }

        /// <summary>
        ///是否永久生效 False 永久生效 True不生效
        /// </summary>
        public bool isThoughtout { get; set; }

        /// <summary>
        /// 订单提醒接受类型:1.全部代驾师;2.指定地区代驾师
        /// </summary>
        public string reciveType { get; set; }

        /// <summary>
        /// 订单提醒推送区域
        /// </summary>
        public string area { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 1.特殊业务订单
        /// </summary>
        public int orderTypes { get; set; }
    }
}

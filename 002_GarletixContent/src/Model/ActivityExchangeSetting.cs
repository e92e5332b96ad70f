using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 兑换活动配制表
    /// </summary>
    [Serializable]
    [TableName("ActivityExchangeSetting")]
    [PrimaryKey("Id")]
    public class ActivityExchangeSetting
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 兑换活动编号
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 活动链接
        /// </summary>
        public string link { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 兑换间隔
        /// </summary>
        public int intervalDays { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }


        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 公告表
    /// </summary>
    [Serializable]
    [TableName("Noticetbl")]
    [PrimaryKey("Id")]
    public class Noticetbl
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 类型（0、平台公告;1.活动公告;2、优惠券）
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        public string intro { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 公告发布用户（0、货主版;1.司机版）
        /// </summary>
        public int userType { get; set; }

        /// <summary>
        /// 排序，越大突出
        /// </summary>
        public int sortId { get; set; }
    }
}

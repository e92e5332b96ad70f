using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 优惠卷分组
    /// </summary>
    [Serializable, TableName("DiscountGroup"), PrimaryKey("Id")]
    public class DiscountGroup
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string describe { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string picture { get; set; }

        /// <summary>
        /// 多地区字段用逗号分开 默认可为0为全部
        /// </summary>
        public string areas { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 备用
        /// </summary>
        public string remorks2 { get; set; }
    }
}

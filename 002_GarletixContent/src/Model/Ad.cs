using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Ad row. According to the comments below, type 1 goes with a non-empty link that opens a web
    /// page, and sortId 0 leaves the order automatic.
    /// </summary>
    [Serializable]
    [TableNameAttribute("Ad")]
    [PrimaryKeyAttribute("Id")]
    public class Ad
    {
        /// <summary>
        /// 代表唯一编码
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 广告标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 0-无,1-网页
        /// </summary>
        public Int32 type { get; set; }

        /// <summary>
        /// 0自动排序
        /// </summary>
        public Int32 sortId { get; set; }

        /// <summary>
        /// 不为空时点击广告跳转到相应的网页
        /// </summary>
        public string link { get; set; }

        /// <summary>
        /// 广告点击次数
        /// </summary>
        public Int32 clickCount { get; set; }

        /// <summary>
        /// 图片名称
        /// </summary>
        public string picture { get; set; }

        /// <summary>
        /// Unlike Discount.areas, no format is documented for this field.
        /// </summary>
        public string areas { get; set; }

        /// <summary>
        /// 广告状态
        /// </summary>
        public Int32 status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// An int, while Article.location is a string, so the two do not share one scheme.
        /// </summary>
        public Int32 location { get; set; }

        /// <summary>
        /// 0-首页 1-搬家
        /// </summary>
        public Int32 ordertypes { get; set; }

    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext
{
    /// <summary>
    /// 工服
    /// </summary>
    [TableName("WorkClothes")]
    [Serializable]
    [PrimaryKey("Id")]
    public class WorkClothes
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 封面图
        /// </summary>
        public string CoverImage { get; set; }

        /// <summary>
        /// 详情图，逗号分隔
        /// </summary>
        public string InfoImageList { get; set; }

        /// <summary>
        /// 规格，逗号分隔
        /// </summary>
        public string SkuList { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal OriginalPrice { get; set; }

        /// <summary>
        /// 优惠价
        /// </summary>
        public decimal DiscountPrice { get; set; }

        /// <summary>
        /// 每人最多购买数量
        /// </summary>
        public int OneUserMaxBuyCount { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 是否上架
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDelete { get; set; }
    }
}

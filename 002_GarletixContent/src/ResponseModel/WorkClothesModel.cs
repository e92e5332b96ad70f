/*
 * Response model for one work-clothes item: id, name, cover image, info image and SKU arrays,
 * original and discount prices, and a per-user purchase limit.
 */
namespace Garletix.Content.ResponseModel
{
    public class WorkClothesModel
    {
        public int id { get; set; }

        /// <summary>
        /// 名称(后台配置)
        /// </summary>
        public string Name { get; set; }

        public string CoverImage { get; set; }

        public string[] InfoImageList { get; set; }

        public string[] SkuList { get; set; }

        public decimal OriginalPrice { get; set; }

        public decimal DiscountPrice { get; set; }

        /// <summary>
        /// 每个用户可购买的最大数量
        /// </summary>
        public int OneUserMaxBuyCount { get; set; }
    }
}

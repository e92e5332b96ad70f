/*
 * Response row for one work-clothes purchase: item name, count, Sku, Reson text, address and
 * creation date formatted as a string.
 */
namespace Garletix.Content.ResponseModel
{
    public class WorkClothesOrderModel
    {
        public string Name { get; set; }

        /// <summary>
        /// 购买数量
        /// </summary>
        public int Count { get; set; }

        public string Sku { get; set; }

        public string Reson { get; set; }

        public string Address { get; set; }

        public string CreateDate { get; set; }
    }
}

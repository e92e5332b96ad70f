/*
 * Request body for a work-clothes order: the item id, chosen Sku, purchase count and address id.
 */
namespace Garletix.Content.RequestModel
{
    public class CreateWorkClothesOrderModel
    {
        public int WorkClothesId { get; set; }

        public string Sku { get; set; }

        public int BuyCount { get; set; }

        public string AddressId { get; set; }
    }
}

/*
 * Response item pairing a business district Id with its Name.
 */
namespace Garletix.Content.ResponseModel
{
    public class MyBusinessDistrict
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}

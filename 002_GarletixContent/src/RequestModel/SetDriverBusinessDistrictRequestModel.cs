/*
 * Request body holding a single int array, Ids.
 */
namespace Garletix.Content.RequestModel
{
    public class SetDriverBusinessDistrictRequestModel
    {
        public int[] Ids { get; set; }
    }
}

/*
 * Response model with a name, an order city, a list of worker type names, an int PositiveRating
 * and a QR image string.
 */
using System.Collections.Generic;

namespace Garletix.Content.ResponseModel
{
    public class FindMeAddOrderInfo
    {
        public string Name { get; set; }

        public string OrderCity { get; set; }

        public List<string> WorkerTypeList { get; set; }

        public int PositiveRating { get; set; }

        public string QrImg { get; set; }
    }
}

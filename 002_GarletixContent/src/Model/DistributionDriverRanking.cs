/*
 * An unmapped class with no table attributes, carrying only a city string.
 */
using Garletix.Repository;

namespace Garletix.Content.Model
{
    public class DistributionDriverRanking
    {
        public string city { get; set; }

     
    }
}

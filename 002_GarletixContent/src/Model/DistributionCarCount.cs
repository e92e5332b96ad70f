/*
 * An unmapped class pairing an integer car-type code with its count.
 */
using Garletix.Repository;

namespace Garletix.Content.Model
{
    public class DistributionCarCount
    {
        public int numberOfCarTypeCount { get; set; }

        public int carType { get; set; }

    }
}

/*
 * A plain class with no table attributes, carrying one integer count.
 */
using Garletix.Repository;

namespace Garletix.Content.Model
{
    public class CorrespondingRegistrations
    {
        public int correspondingCount { get; set; }

      
    }
}

/*
 * Pairs a Letter string with a list of city id and name entries.
 */
using System.Collections.Generic;

namespace Garletix.Content.Dto
{
    public class CityPyOutput
    {
        public string Letter { get; set; }
        public List<CityInfoOutput> Data { get; set; }
    }
}

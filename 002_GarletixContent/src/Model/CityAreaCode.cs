/*
 * Plain model pairing a City name with an integer AreaCode, keyed by Id.
 */
namespace Garletix.Content.Model
{
    public class CityAreaCode
    {
        public int Id { get; set; }

        public string City { get; set; }

        public int AreaCode { get; set; }
    }
}

/*
 * Longitude and latitude as decimals, each 0 when not supplied.
 */
namespace Garletix.Content.Dto
{
    public class LngLatnput
    {
        public decimal Lng { get; set; }
        public decimal Lat { get; set; }
    }
}

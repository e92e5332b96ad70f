/*
 * Numeric city id with its name, used as the list element of CityPyOutput.
 */
namespace Garletix.Content.Dto
{
    public class CityInfoOutput
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}

/*
 * Plain key and value string pair, with no table attributes.
 */
using Garletix.Repository;

namespace Garletix.Content.Model
{
    public class DropDownColnum
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}

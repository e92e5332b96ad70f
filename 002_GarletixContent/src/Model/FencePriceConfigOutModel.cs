/*
 * Plain output holder with three strings, category, model and spec, and no mapping attributes.
 */
using Garletix.Repository;

namespace Garletix.Content.Model
{
    public class FencePriceConfigOutModel
    {
        public string category { get; set; }
        public string model { get; set; }
        public string spec { get; set; }
    }
}

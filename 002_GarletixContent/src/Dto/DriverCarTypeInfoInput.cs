/*
 * Carries a driver's city, region, order type, capacity text and car type as an int. No property
 * is validated, although DataAnnotations is imported.
 */
using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    public class DriverCarTypeInfoInput
    {
        public string City { get; set; }
        public int OrderTypes { get; set; }
        public string AreaName { get; set; }
        public string Capitity { get; set; }
        public int CarType { get; set; }

        /// <summary>
        /// 认证车型Id数据
        /// </summary>
        public string JobcheckId { get; set; }
    }
}

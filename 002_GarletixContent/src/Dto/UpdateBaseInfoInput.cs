/*
 * Reports a client's device and app details. Only DevicesSysType and AppType are required, and a
 * blank value in either one fails validation.
 */
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    public class UpdateBaseInfoInput
    {
        public string DevicesId { get; set; }


        [Required(ErrorMessage = "设备系统类型不能为空")]
        public string DevicesSysType { get; set; }

        public string DevicesSysVersion { get; set; }

        public string AppVersion { get; set; }

        [Required(ErrorMessage = "应用类型不能为空")]
        public string AppType { get; set; }
        /// <summary>
        /// Flag, Flag3 and Flag2 are optional free-form strings with no attribute.
        /// </summary>
        public string Flag { get; set; }
        public string Flag3 { get; set; }
        public string Flag2 { get; set; }
    }
}

/*
 * Carries one client log entry with the same device and app fields as UpdateBaseInfoInput, plus
 * package name, root state and vername. Validation requires a non-blank DevicesSysType, AppType,
 * Content and Type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    public class UpdateClientLogInfoInput
    {
        public string DevicesId { get; set; }


        [Required(ErrorMessage = "设备系统类型不能为空")]
        public string DevicesSysType { get; set; }

        public string DevicesSysVersion { get; set; }
        public string AppVersion { get; set; }
        public string PackageName { get; set; }
        /// <summary>
        /// IsRoot is a bool, so an omitted value binds as false and never fails validation.
        /// </summary>
        public bool IsRoot { get; set; }
        public string vername { get; set; }

        [Required(ErrorMessage = "应用类型不能为空")]
        public string AppType { get; set; }
        public string Flag { get; set; }
        public string Flag3 { get; set; }
        public string Flag2 { get; set; }

        [Required(ErrorMessage = "日志信息不能为空")]
        public string Content { get; set; }

        /// <summary>
        /// Msg and the three Remorks fields are optional and may be null.
        /// </summary>
        public string Msg { get; set; }

        [Required(ErrorMessage = "日志类型不能为空")]
        public string Type { get; set; }

        public string Remorks { get; set; }
        public string Remorks3 { get; set; }
        public string Remorks2 { get; set; }
    }
}

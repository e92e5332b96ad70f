/*
 * Carries one device record as plain properties: a Guid key, the owning user's Guid, device and
 * app identity strings, three flag strings and an update time.
 */
using System;

namespace Garletix.Content.Dto
{
    public class Device
    {

        /// <summary>
        /// 主键
        /// </summary>
        public Guid Id { set; get; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid UserId { get; set; }

        public string DeviceId { set; get; }

        public string DevicesSysType { set; get; }

        public string DevicesSysVersion { set; get; }

        public string AppVersion { set; get; }

        public string AppType { set; get; }

        public string Flag3 { set; get; }

        public string Flag2 { set; get; }

        public string Flag { set; get; }

        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime UpdateTime { set; get; }

    }
}

/*
 * Model of one driver agent record linking a UserId to a DriverTel number, with its creation date
 * and time.
 */
namespace Garletix.Content.Model
{
    using System;

    /// <summary>
    /// 司机代理表
    /// </summary>
    public class DriverAgent
    {
        public long Id { get; set; }

        public string UserId { get; set; }

        public string DriverTel { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime CreateTime { get; set; }
    }
}

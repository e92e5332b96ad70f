/*
 * Links a UserId to a MonitorUserId, with an integer Status and a creation date and time.
 */
using System;

namespace Garletix.Content.Model.AreaMonitor
{
    public class AreaMonitor_User_Member
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string MonitorUserId { get; set; }
        public int Status { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

/*
 * Profile row for a user: city and area, contact details, a notice, a fee-paid flag, friend and
 * order counters, home address, status, distribution range, balance, and enable and withdrawal
 * flags.
 */
using System;

namespace Garletix.Content.Model.AreaMonitor
{
    public class AreaMonitor_User
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string City { get; set; }
        public string Area { get; set; }
        /// <summary>
        /// Area and home positions are kept as two separate decimal latitude and longitude pairs.
        /// </summary>
        public decimal AreaLat { get; set; }
        public decimal AreaLng { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Notice { get; set; }
        public bool IsPayCost { get; set; }
        public int FriendCount { get; set; }
        public int AreaOrderCount { get; set; }
        public string HomeAddress { get; set; }
        public decimal HomeLat { get; set; }
        public decimal HomeLng { get; set; }
        public int Status { get; set; }
        public decimal DistributionRange { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// Nullable, unlike CreateDate and CreateTime, so it can hold no value.
        /// </summary>
        public DateTime? PassTime { get; set; }
        public bool IsEnable { get; set; }
        public string Remark { get; set; }
        public decimal Balance { get; set; }
        public bool DisableWithdraw { get; set; }
    }
}

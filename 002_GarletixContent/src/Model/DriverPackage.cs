/*
 * Links one DriverId to one PackageId under its own Guid id; nothing here prevents the same pair
 * from appearing twice.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("DriverPackage")]
    [PrimaryKeyAttribute("Id")]
    public class DriverPackage
    {
        public Guid id { get; set; }

        public Guid DriverId { get; set; }

        public Guid PackageId { get; set; }


    }
}

/*
 * Records a user's location in the same way as DriverPoint, with decimal lng and lat, updateTime,
 * status and city, but without carType or remarks.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("UserPoint")]
    [PrimaryKeyAttribute("Id")]
    public class UserPoint
    {

        public Guid id { get; set; }

        public Guid userId { get; set; }

        public decimal lng { get; set; }

        public decimal lat { get; set; }

        public DateTime updateTime { get; set; }

        public Int32 status { get; set; }

        public string city { get; set; }


    }
}

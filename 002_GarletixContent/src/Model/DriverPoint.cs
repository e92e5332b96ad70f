/*
 * Records a user's location with decimal lng and lat, an updateTime, status, carType and city.
 * VisualMapDriverPoint, beside it, holds a single lnglat string and has no table attributes.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("DriverPoint")]
    [PrimaryKeyAttribute("Id")]
    public class DriverPoint
    {
        public Guid id { get; set; }

        public Guid userId { get; set; }

        public decimal lng { get; set; }

        public decimal lat { get; set; }

        public DateTime updateTime { get; set; }

        public Int32 status { get; set; }

        public Int32 carType { get; set; }

        public string city { get; set; }

        public string remarks { get; set; }
    }

    public class VisualMapDriverPoint
    {
        public string lnglat { get; set; }
    }

}

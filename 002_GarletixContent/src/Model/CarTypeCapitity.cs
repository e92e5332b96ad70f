/*
 * Serializable database row model mapped to the CarTypeCapitity table, describing one car type. It
 * holds a code and name, and length, capacity, size and height values kept as strings. It also
 * carries content, status, insert and update times, and the minimum, maximum and default number of
 * service people.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region CarTypeCapitity Model

    [Serializable()]
    [TableName("CarTypeCapitity")]
    [PrimaryKey("Id")]
    public class CarTypeCapitity
    {
        public Guid id { get; set; }
        public int code { get; set; }
        public string name { get; set; }
        public string length { get; set; }
        public string capacity { get; set; }
        public string size { get; set; }
        public string height { get; set; }
        public string lengthlist { get; set; }
        public string content { get; set; }
        public DateTime insertTime { get; set; }
        /// <summary>
        /// updateTime is nullable, so a row can hold no update time; insertTime is not nullable and
        /// always holds a value.
        /// </summary>
        public DateTime? updateTime { get; set; }
        public int status { get; set; }
        public int CanServicesMinPeopleCount { get; set; }
        public int CanServicesMaxPeopleCount { get; set; }
        public string remorks { get; set; }
        public string remorks2 { get; set; }

        /// <summary>
        /// 默认的人数
        /// </summary>
        public int CanServicesDefaultPeopleCount { get; set; }

        #endregion
    }
}

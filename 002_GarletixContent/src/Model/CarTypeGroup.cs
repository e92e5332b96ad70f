/*
 * Serializable database row model mapped to the CarTypeGroup table, describing a car type group.
 * It holds a name, cover and avatar pictures, content and a sort order. It also carries a service
 * description, status, ordertypes and two remark fields.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region CarTypeGroup Model
    [Serializable()]
    [TableName("CarTypeGroup")]
    [PrimaryKey("Id")]
    public class CarTypeGroup
    {
        public Guid id { get; set; }
        public string name { get; set; }

        /// <summary>
        /// 订单封面
        /// </summary>
        public string picture { get; set; }

        /// <summary>
        /// 头像图片
        /// </summary>
        public string picture1 { get; set; }
        public string content { get; set; }
        public int sortId { get; set; }
        public DateTime insertTime { get; set; }
        /// <summary>
        /// updateTime is nullable; insertTime is not, so it always holds a DateTime.
        /// </summary>
        public DateTime? updateTime { get; set; }
        public string serverDesc { get; set; }
        public int status { get; set; }
        public int ordertypes { get; set; }
        public string remorks { get; set; }
        public string remorks2 { get; set; }
    }
    #endregion
}

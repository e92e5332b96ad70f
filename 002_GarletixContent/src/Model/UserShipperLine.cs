using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// A shipper's saved route. orderCode gives its position among that shipper's lines.
    /// </summary>
    [Serializable, TableName("UserShipperLine"), PrimaryKey("Id")]
    public class UserShipperLine
    {
        /// <summary>
        /// Id
        /// </summary>	
        public Guid id { get; set; }

        /// <summary>
        /// 发货人Id
        /// </summary>	
        public Guid userid { get; set; }

        /// <summary>
        /// 排序码
        /// </summary>	
        public int orderCode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>	
        public string lineName { get; set; }

        /// <summary>
        /// 路线
        /// </summary>	
        public string lineDetail { get; set; }
    }
}

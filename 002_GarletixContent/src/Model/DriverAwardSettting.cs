/*
 * Serializable record for the DriverAwardSettting table giving an award amount per area id string
 * and car type Guid, with an int status switch and a creation time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("DriverAwardSettting")]
    [PrimaryKey("Id")]
    public class DriverAwardSettting
    {
        public Guid id { get; set; }
        public string areaId { get; set; }
        public Guid carTypeId { get; set; }
        public decimal awardAmount { get; set; }
        /// <summary>
        /// 0不激活/1激活
        /// </summary>
        public int status { get; set; }
        public string remorks { get; set; }
        public DateTime createTime { get; set; }
    }
}

using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    /// <summary>
    /// Records when a driver's vehicle was collected and by whom. collerUser is plain text, not a
    /// user Guid.
    /// </summary>
    [Serializable, TableName("DriverCollerUserRecord"), PrimaryKey("Id")]
    public class DriverCollerUserRecord
    {

        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 司机ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 收车的人
        /// </summary>
        public string collerUser { get; set; }

        /// <summary>
        /// 收车时间
        /// </summary>
        public DateTime collerTime { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

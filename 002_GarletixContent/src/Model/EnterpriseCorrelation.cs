using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 企业 关联【托管】的司机 
    /// </summary>
    /// id, 企业ID ,司机ID
    [Serializable, TableName("EnterpriseCorrelation"), PrimaryKey("Id")]
    public class EnterpriseCorrelation
    {
        /// <summary>
        /// id
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 企业id
        /// </summary> 
        public Guid enterpriseId { get; set; }
        /// <summary>
        /// 托管的【司机id】 
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// Links a company to a driver it manages. The pair enterpriseId and userId identifies the
        /// link.
        /// </summary>
        public string remorks { get; set; }
    }
}

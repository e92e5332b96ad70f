using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 客服中心常见未解决问题关联
    /// </summary>
    [Serializable, TableName("CustomerCenterUnsolvedCorrelation"), PrimaryKey("Id")]
    public class CustomerCenterUnsolvedCorrelation
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 客服中心问题ID
        /// </summary>
        public Guid customerCenterQuestionId { get; set; }

        /// <summary>
        /// 客服中心常见未解决问题ID
        /// </summary>
        public Guid customerCenterUnsolvedId { get; set; }

    }
}

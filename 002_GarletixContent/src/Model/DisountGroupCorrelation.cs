/*
 * Maps one row of the DisountGroupCorrelation table, linking a discount group to a single discount
 * by their Guid ids.
 */
using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{

    /// <summary>
    /// 优惠卷分组关联
    /// </summary>
    [Serializable, TableName("DisountGroupCorrelation"), PrimaryKey("Id")]
    public class DisountGroupCorrelation
    {
        public Guid id { get; set; }

        /// <summary>
        /// Matches the id of a DiscountGroup row.
        /// </summary>
        public Guid groupId { get; set; }

        public Guid discountId { get; set; }

        public string remorks { get; set; }
    }
}

/*
 * Maps the StevedoreCorrelation table, with one row linking a stevedore id to a user id. Both ids
 * are nullable, so either side of a link may be empty.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [TableName("StevedoreCorrelation")]
    [Serializable]
    [PrimaryKey("Id")]
    public class StevedoreCorrelation
    {
        /// <summary>
        /// 搬运师关联搬运工字典Id
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 搬运师Id
        /// </summary>
        public Guid? stevedoreId { get; set; }

        /// <summary>
        /// 搬运工Id
        /// </summary>
        public Guid? userId { get; set; }
    }
}

/*
 * Serializable record for the EndorserOrderCorrelation table linking an order number to a nullable
 * endorser Guid.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("EndorserOrderCorrelation")]
    [PrimaryKey("Id")]
    public class EndorserOrderCorrelation
    {
        public Guid id { get; set; }
        public Guid? endorserId { get; set; }
        public string orderNo { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Maps the V_EndorserOrder view on top of the Order fields; the declared primary key is the
    /// endorser id, so one endorser's orders share that key value.
    /// </summary>
    [TableName("V_EndorserOrder")]
    [Serializable]
    [PrimaryKey("EndorserId")]
    public class V_EndorserOrder : Order
    {
        /// <summary>
        /// 陪驾师ID
        /// </summary>
        public Guid endorserId { get; set; }

        /// <summary>
        /// 陪驾师姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 陪驾师电话
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 陪驾师的订单编号
        /// </summary>
        public string orderNo { get; set; }
    }
}

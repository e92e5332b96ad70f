/*
 * Database row model, keyed by Id, that logs one order grab. It records the grabbed order number,
 * the string id of the user who got it, and the CreateTime at which it was grabbed.
 */
namespace Garletix.Content.Model
{
    using System;
    using System.Linq.Expressions;
    using System.ComponentModel.DataAnnotations;

    using Garletix.Repository;

    #region AfterSnapOrderBuyMemberSnapLog Model
    [PrimaryKey("Id")]
    public class AfterSnapOrderBuyMemberSnapLog
    {
        public int Id { get; set; }

        /// <summary>
        /// 抢单订单编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 抢到订单用户Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 创建时间(抢到时间)
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
    #endregion
}

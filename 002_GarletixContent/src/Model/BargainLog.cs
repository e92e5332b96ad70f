/*
 * Defines a serializable record that the repository attributes map to the BargainLog table, with
 * one row per amount tied to a user, an order number, an account type and a status.
 */
using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    [TableName("BargainLog")]
    [Serializable]
    [PrimaryKey("Id")]
    public class BargainLog
    {
        public Guid id { get; set; }

        public string bargainNo { get; set; }

        /// <summary>
        /// 账户类型:1.在线账户;2.离线账户
        /// </summary>
        public int bargainType { get; set; }

        /// <summary>
        /// Uses decimal, so amounts keep exact cents instead of binary floating-point rounding.
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// 账户备注   
        /// </summary>
        public string remark { get; set; }
        public string orderNo { get; set; }

        public Guid userId { get; set; }

        public int status { get; set; }

        public DateTime insertTime { get; set; }
    }
}

using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///订单包裹
    ///</summary>
    [Serializable]
    [TableName("OrderPackage")]
    [PrimaryKey("Id")]
    public class OrderPackage
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///订单号
        ///</summary>

        public string orderNo { get; set; }

        ///<summary>
        ///类型编号
        ///</summary>

        public Guid packageId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>

        public string name { get; set; }

        ///<summary>
        ///价格
        ///</summary>

        public decimal price { get; set; }

        ///<summary>
        ///数量
        ///</summary>

        public int count { get; set; }


        /// <summary>
        /// checkCount sits next to count and is kept separately. Nothing here stops it from going
        /// above count, so callers must enforce any limit.
        /// </summary>
        public int checkCount { get; set; }

        ///<summary>
        ///货主
        ///</summary>

        public Guid shipperId { get; set; }

        #endregion
    }
}

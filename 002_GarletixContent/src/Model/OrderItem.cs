using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///订单地址条目
    ///</summary>
    [Serializable]
    [TableName("OrderItem")]
    [PrimaryKey("Id")]
    public class OrderItem
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///标题
        ///</summary>
        public string title { get; set; }

        ///<summary>
        ///姓名
        ///</summary>
        public string name { get; set; }

        ///<summary>
        ///类型 0 起始站 1 中间站 2 终点站
        ///</summary>
        public int type { get; set; }

        ///<summary>
        ///经度
        ///</summary>
        public decimal lng { get; set; }

        ///<summary>
        ///纬度
        ///</summary>
        public decimal lat { get; set; }

        ///<summary>
        ///订单号
        ///</summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 排序Id
        /// </summary>

        public int SortId { get; set; }

        /// <summary>
        /// 详情地址
        /// </summary>

        public string detailAddr { get; set; }

        /// <summary>
        /// contactPerson and contactTel belong to this stop, so every stop can name its own contact
        /// apart from the order's shipper.
        /// </summary>
        public string contactPerson { get; set; }

        /// <summary>
        /// contactTel is a string, so leading zeros and separators are kept as entered.
        /// </summary>
        public string contactTel { get; set; }

        /// <summary>
        /// 楼层
        /// </summary>

        public int floorNum { get; set; }
        #endregion
    }
}

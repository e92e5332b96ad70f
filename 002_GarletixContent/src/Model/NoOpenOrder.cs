/*
 * Serializable record for the NoOpenOrder table holding a full order snapshot. It covers the order
 * number, amounts, car type and booking fields, area and shipper details, and three address
 * strings with a lng and lat pair. It also holds freight, package and manual prices, plus cancel
 * and group fields. Several yes-no settings, such as isNeedDriver, allowPhoto and allowOtherCar,
 * are stored as ints.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("NoOpenOrder")]
    [PrimaryKey("Id")]
    public class NoOpenOrder
    {
        public Guid id { get; set; }
        public string orderNo { get; set; }
        public decimal totalAmount { get; set; }
        public DateTime createTime { get; set; }
        public DateTime? finishTime { get; set; }
        public int status { get; set; }
        public int carType { get; set; }
        public DateTime bookTime { get; set; }
        public int bookType { get; set; }
        public int isNeedDriver { get; set; }
        public int allowPhoto { get; set; }
        public int allowOtherCar { get; set; }
        public int ordertypes { get; set; }
        public string areaName { get; set; }
        public Guid shipperId { get; set; }
        public string shipperName { get; set; }
        public string shipperTel { get; set; }
        public string remark { get; set; }
        public string starAddress { get; set; }
        public string stopAddress { get; set; }
        public string endAddress { get; set; }
        /// <summary>
        /// Decimal coordinates for a single point, held beside the three address strings.
        /// </summary>
        public decimal lng { get; set; }
        public decimal lat { get; set; }
        public decimal freight { get; set; }
        public decimal packageAmount { get; set; }
        public string priceDetails { get; set; }
        public int needManual { get; set; }
        public decimal manualPrice { get; set; }
        public int TerminalType { get; set; }
        public string changeStatusNote { get; set; }
        /// <summary>
        /// Both nullable, so an order may have no group id and no IsCarGroupOrder value.
        /// </summary>
        public Guid? GroupId { get; set; }
        public int? IsCarGroupOrder { get; set; }
        public string CancelRemarks { get; set; }
        public int CanServicesPeopleCount { get; set; }
        public string remorks2 { get; set; }
    }
}

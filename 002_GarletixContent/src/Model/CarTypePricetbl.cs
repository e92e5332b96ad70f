/*
 * Serializable pricing row for the CarTypePricetbl table, keyed by Id, holding one city and Sku
 * combination's rates and fees as plain get/set properties with no logic.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("CarTypePricetbl")]
    [PrimaryKey("Id")]
    public class CarTypePricetbl
    {
        public Guid Id { get; set; }
        
        public string City { get; set; }

        public string Sku { get; set; }

        public int CarCode { get; set; }

        /// <summary>
        /// Every rate here is decimal, so money keeps exact base-10 digits instead of binary
        /// floating-point rounding.
        /// </summary>
        public decimal perPrice { get; set; }

        public decimal dayPrice { get; set; }
        public decimal hourPrice { get; set; }
        public decimal cubePrice { get; set; }
        public decimal tonPrice { get; set; }

        /// <summary>
        /// startMileage, startMileagePrice and overStartMileagePrice are stored side by side, but
        /// this class applies no formula to them.
        /// </summary>
        public decimal startMileagePrice { get; set; }
        public decimal startMileage { get; set; }
        public decimal overStartMileagePrice { get; set; }


        /// <summary>
        /// Each fee has a plain column and a 2-suffixed column, and nothing here links the two.
        /// </summary>
        public decimal driverHeplFee { get; set; }
        public decimal driverHelpFee2 { get; set; }
        public decimal driverMoveFee { get; set; }
        public decimal driverMoveFee2 { get; set; }

        public decimal driverGiveHand { get; set; }
        public decimal driverGiveHand2 { get; set; }

        public decimal driRunFee { get; set; }





        public string Remark { get; set; }

        public DateTime CreateTime { get; set; }

    }
}

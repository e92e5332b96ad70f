/*
 * Describes a group order: a title, totalAmount, car type and count, area, remark, three address
 * strings and payment fields, with the pushStatus and status codes documented inline. The
 * Addresses and Packages lists and the per-point coordinates and titles are marked with the
 * repository's IgnoreAttribute, which sets them apart from the plainly mapped fields.
 */
using System;
using System.Collections.Generic;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("OrderGroup")]
    [PrimaryKeyAttribute("Id")]
    public class OrderGroup
    {
        public Guid id { get; set; }

        public string title { get; set; }

        public decimal totalAmount { get; set; }

        /// <summary>
        /// 订单创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 订单发布状态【0未发布 1已发布】
        /// </summary>
        public Int32 pushStatus { get; set; }

        /// <summary>
        /// 订单状态【0未开始 1已开始 2已结束】
        /// </summary>
        public Int32 status { get; set; }

        public Int32 carType { get; set; }

        /// <summary>
        /// 用车数量
        /// </summary>
        public Int32 carCount { get; set; }

        public string areaName { get; set; }

        public string remark { get; set; }

        public string startAddress { get; set; }

        public string stopAddress { get; set; }

        public string endAddress { get; set; }


        /// <summary>
        /// Addresses and Packages start as null, not as empty lists, so code that reads them must
        /// check for null before iterating.
        /// </summary>
        [IgnoreAttribute]
        public List<OrderItem> Addresses { get; set; }


        [IgnoreAttribute]
        public List<OrderPackage> Packages { get; set; }

        /// <summary>
        /// Each attribute in this block applies to the property after the blank line. The lat and
        /// lng values here pair with startAddress, stopAddress and endAddress by name only.
        /// </summary>
        [IgnoreAttribute]

        public decimal startlat { get; set; }
        [IgnoreAttribute]

        public decimal startlng { get; set; }
        [IgnoreAttribute]

        public decimal stoplat { get; set; }
        [IgnoreAttribute]

        public decimal stoplng { get; set; }
        [IgnoreAttribute]

        public decimal endlat { get; set; }
        [IgnoreAttribute]

        public decimal endlng { get; set; }

        [IgnoreAttribute]

        public string startTitle { get; set; }
        [IgnoreAttribute]

        public string stopTitle { get; set; }
        [IgnoreAttribute]

        public string endTitle { get; set; }
        /// <summary>
        /// isPay and payRemorks follow the ignored block but have no IgnoreAttribute of their own.
        /// </summary>
        public bool isPay { get; set; }

        public string payRemorks { get; set; }

    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Vip服务城市
    /// </summary>
    [Serializable]
    [TableName("WorkerVipArea")]
    [PrimaryKey("Id")]
    public class WorkerVipArea
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 城市编号
        /// </summary>
        public long cityId { get; set; }

        /// <summary>
        /// 城市名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// startDistance, startPrice and perPrice are decimal. How they combine into a fare is not
        /// defined in this class.
        /// </summary>
        public decimal startDistance { get; set; }

        /// <summary>
        /// startPrice is kept for each city row, so every VIP area can have its own base price.
        /// </summary>
        public decimal startPrice { get; set; }

        /// <summary>
        /// perPrice is a decimal rate stored with full precision, and no rounding happens here.
        /// </summary>
        public decimal perPrice { get; set; }


        /// <summary>
        ///状态 是否开启
        /// </summary>
        public int status { get; set; }


        /// <summary>
        /// 是否开启搬家VIP（废弃）
        /// </summary>
        public int isOpenMoveHouse { get; set; }

        /// <summary>
        /// 是否开启配载VIP
        /// </summary>
        public int isOpenFreight { get; set; }

        /// <summary>
        /// 是否开启师傅VIP（废弃）
        /// </summary>
        public int isOpenWorker { get; set; }

        /// <summary>
        /// 是否开启优质司机VIP
        /// </summary>
        public int isOpenDriverQuality { get; set; }

        /// <summary>
        /// 是否开启专车VIP
        /// </summary>
        public int isOpenSpecialCar { get; set; }
    }
}

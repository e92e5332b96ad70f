/*
 * Describes one city area, tagged for table Area, with a long cityId beside the Guid id, plus a
 * name, a unifyCity string and a status.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("Area")]
    [PrimaryKeyAttribute("Id")]
    public class Area
    {

        public Guid id { get; set; }

        public long cityId { get; set; }

        public string name { get; set; }

        public string unifyCity { get; set; }

        /// <summary>
        /// status and the isOpen flags that follow are Int32 rather than bool, so the type does not
        /// limit them to 0 and 1; callers decide what a nonzero value means.
        /// </summary>
        public Int32 status { get; set; }

        /// <summary>
        /// 城市是否开通搬家服务
        /// </summary>
        public Int32 isOpenMoveHouse { get; set; }

        /// <summary>
        /// 城市是否开通货运服务
        /// </summary>
        public Int32 isOpenFreight { get; set; }

        /// <summary>
        /// 城市是否开通接活服务
        /// </summary>
        public Int32 isOpenWorker { get; set; }

        /// <summary>
        /// 城市是否开通代驾资质
        /// </summary>
        public Int32 isOpenDriverQuality { get; set; }

        /// <summary>
        /// 城市是否开通特价车
        /// </summary>
        public Int32 isOpenSpecialCar { get; set; }
    }
}

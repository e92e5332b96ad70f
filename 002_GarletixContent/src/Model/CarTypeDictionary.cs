/*
 * Serializable record for the CarTypeDictionary table describing one car type: a Guid id plus an
 * integer code, a name, size and capacity figures, pictures, descriptive texts, service-area and
 * people-count settings, and push value bounds. Other records here point at a type through
 * carTypeId or carTypeDictionaryId Guids. CarAreaSetting and CarPushAreaSetting can also hold a
 * whole instance in their Ignore-tagged carTypeData property.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("CarTypeDictionary")]
    [PrimaryKey("Id")]
    public class CarTypeDictionary
    {
        public Guid id { get; set; }
        /// <summary>
        /// Integer code held beside the Guid id, so a car type can be referred to by either value.
        /// </summary>
        public int code { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Length, width, height and capacity are decimal figures. The strings lengthDesc,
        /// sizeDesc, heightDesc and capacityDesc below hold separate text and are not derived from
        /// these values here.
        /// </summary>
        public decimal length { get; set; }
        public decimal width { get; set; }
        public decimal height { get; set; }
        public decimal capacity { get; set; }
        public string picture { get; set; }
        public string picture1 { get; set; }
        public string content { get; set; }
        public DateTime insertTime { get; set; }
        public DateTime? updateTime { get; set; }
        public string serverDesc { get; set; }
        /// <summary>
        /// 是否可服务区(0全国可服务，1固定区域可服务)
        /// </summary>
        public int isCanServicesItem { get; set; }
        /// <summary>
        /// 状态(-1有效,0无效)
        /// </summary>
        public int status { get; set; }
        public int sortId { get; set; }
        /// <summary>
        /// 可服务最少人数
        /// </summary>
        public int CanServicesMinPeopleCount { get; set; }
        /// <summary>
        /// 可托管最大人数
        /// </summary>
        public int CanServicesMaxPeopleCount { get; set; }
        /// <summary>
        /// An int rather than a bool, unlike IsNeedCarNo and IsShowLength.
        /// </summary>
        public int IsHot { get; set; }
        /// <summary>
        /// 下单可选车辆 0 表示下单无选择其他车型，否则有选择其他车型
        /// </summary>
        public string remorks { get; set; }
        public string cardName { get; set; }
        public string remorks2 { get; set; }
        /// <summary>
        /// 当前服务托管人数
        /// </summary>
        public int CanServicesDefaultPeopleCount { get; set; }
        /// <summary>
        /// 车辆归类
        /// </summary>
        public string specialCarGroup { get; set; }
        /// <summary>
        /// 自行打包标题
        /// </summary>
        public string specialCarTitle { get; set; }
        /// <summary>
        /// 自行打包描述
        /// </summary>
        public string specialCarDesc { get; set; }
        /// <summary>
        /// 特殊配送服务
        /// </summary>
        public string specialCarTitle2 { get; set; }
        /// <summary>
        /// 自提服务
        /// </summary>
        public string specialCarDesc2 { get; set; }
        /// <summary>
        /// 是否需要车牌号
        /// </summary>
        public bool IsNeedCarNo { get; set; }
        /// <summary>
        /// 阿里云服务
        /// </summary>
        public string specialCarTitle3 { get; set; }
        /// <summary>
        /// 全车租用，长途物流运输
        /// </summary>
        public string specialCarDesc3 { get; set; }
        public bool IsShowLength { get; set; }
        public string capacityDesc { get; set; }
        public string sizeDesc { get; set; }
        public string heightDesc { get; set; }
        public string lengthDesc { get; set; }
        /// <summary>
        /// Decimal pair bounding a push value, stored exactly as given with no check between the
        /// two.
        /// </summary>
        public decimal minPushValue { get; set; }
        public decimal maxPushValue { get; set; }
        /// <summary>
        /// A string, unlike the decimal length above.
        /// </summary>
        public string moveHomeLenth { get; set; }
    }
}

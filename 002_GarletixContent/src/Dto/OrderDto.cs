using System;
using System.Collections.Generic;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Input for placing a worker order. Plain data with no validation, so every field arrives as
    /// the client sent it; unset ints read as 0, strings and lists as null.
    /// </summary>
    public class AddWorkerOrderInput
    {
        /// <summary>
        /// 预约人号码
        /// </summary>
        public string SceneMobile { set; get; }

        /// <summary>
        /// 场景类型
        /// </summary>
        public int cid { set; get; }

        /// <summary>
        /// 围合数量
        /// </summary>
        public int fenceCount { set; get; }

        /// <summary>
        /// 围合单位
        /// </summary>
        public string fenceUnitName { set; get; }

        /// <summary>
        /// 围合guid
        /// </summary>
        public string fGuid { set; get; }

        /// <summary>
        /// 场景名称
        /// </summary>
        public string fenceName { set; get; }
        /// <summary>
        /// These four fields have no other description here, so their meaning rests on the code
        /// that reads them; companyAlowOtherWorkers is an int, not a bool.
        /// </summary>
        public string yzwMobile { set; get; }
        public string payCompanyId { set; get; }
        public string companyChooseWorkerIds { set; get; }
        public int companyAlowOtherWorkers { set; get; }

        //城市名
        public string City { set; get; }

        //城市区域id
        public string ValCity { set; get; }

        //预约类型
        public BookType BookType { set; get; }

        //预约时间
        public DateTime? BookTime { set; get; }

        /// <summary>
        /// 师傅类型
        /// </summary>
        public int WorkerType { get; set; }
        /// <summary>
        /// 工人设置
        /// </summary>
        public string WorkerAreaSettingId { get; set; }

        //订单地址
        public List<OrderAddress> Addresses { set; get; }

        //包裹
        public List<OrderWorkerPackageInput> Packages { set; get; }
        /// <summary>
        /// 下单渠道
        /// </summary>
        public int TerminalType { get; set; }

        //备注
        public string Remarks { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks2 { set; get; }

        /// <summary>
        /// 1需要审核 0为待预约 -1审核不通过
        /// </summary>
        public int reviewStatus { get; set; }

        /// <summary>
        /// 审核不通过原因
        /// </summary>
        public string reviewStatusMsg { get; set; }
        /// <summary>
        /// 特殊人员
        /// </summary>
        public string SpecialworkerId { set; get; }

        /// <summary>
        /// 可提供师傅数
        /// </summary>
        public int CanServicesPeopleCount { set; get; }


        //金额图片
        public string OrderImgDic { set; get; }

        //工种图片
        public string OrderImgDic2 { set; get; }

        /// <summary>
        /// 预约师傅手机号
        /// </summary>
        public string WorkerTel { set; get; }

        /// <summary>
        /// 公司名字
        /// </summary>
        public string CompanyName { set; get; }

        /// <summary>
        /// 1为预付款计费  2为现结货款
        /// </summary>
        public int FeeType { set; get; }

        /// <summary>
        /// 付款金额
        /// </summary>
        public decimal ShipperPrice { set; get; }

        /// <summary>
        /// 接受师傅抢单
        /// </summary>
        public bool AccepptDealPrice { get; set; }

        /// <summary>
        /// Separate from the per-address detailAddr in Addresses; both may be filled.
        /// </summary>
        public string DetailAddress { set; get; }
    }

    /// <summary>
    /// A smaller order input than AddWorkerOrderInput: no packages, book type, review state or fee
    /// type, but it carries a CompanyId.
    /// </summary>
    public class AddUsedWorkerOrderInput
    {
        //城市名
        public string City { set; get; }

        //城市区域id
        public string ValCity { set; get; }

        //预约时间
        public DateTime? BookTime { set; get; }

        /// <summary>
        /// 师傅类型
        /// </summary>
        public int WorkerType { get; set; }

        //订单地址
        public List<OrderAddress> Addresses { set; get; }

        /// <summary>
        /// 下单渠道
        /// </summary>
        public int TerminalType { get; set; }

        //备注
        public string Remarks { set; get; }

        /// <summary>
        /// 特殊人员
        /// </summary>
        public string SpecialworkerId { set; get; }

        //金额图片
        public string OrderImgDic { set; get; }

        //工种图片
        public string OrderImgDic2 { set; get; }

        /// <summary>
        /// 付款金额
        /// </summary>
        public decimal ShipperPrice { set; get; }
        /// <summary>
        /// 企业
        /// </summary>
        public string CompanyId { set; get; }
    }

    /// <summary>
    /// Package change keyed by Guid with a whole-number count, unlike OrderWorkerPackageInput,
    /// which uses an int Id and a decimal Count.
    /// </summary>
    public class OrderPackageInput
    {
        /// <summary>
        /// 包裹Id
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// 修改数量
        /// </summary>
        public int Count { get; set; }
    }

    /// <summary>
    /// Count is decimal, so a fractional quantity such as 1.5 is accepted here.
    /// </summary>
    public class OrderWorkerPackageInput
    {
        /// <summary>
        /// 包裹Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public int Uid { get; set; }
        /// <summary>
        /// 修改数量
        /// </summary>
        public decimal Count { get; set; }
    }

    /// <summary>
    /// One stop of an order. Lng and Lat are decimal, keeping the exact digits the client sent
    /// without binary rounding.
    /// </summary>
    public class OrderAddress
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public decimal Lng { get; set; }
        public decimal Lat { get; set; }
        /// <summary>
        /// The type tells one address in the list from another; the list order alone does not.
        /// </summary>
        public OrderAddressType Type { get; set; }
        public string detailAddr { get; set; }

        public string contactPerson { get; set; }

        public string contactTel { get; set; }

        /// <summary>
        /// 楼层
        /// </summary>
        public int floorNum { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Both bounds are checked only when DataAnnotations validation runs; without it, 0 or a
    /// negative value passes. The messages mention only the lower bound, though values above 1000
    /// also fail.
    /// </summary>
    public class PageDto
    {
        /// <summary>
        /// 页数
        /// </summary>
        [Range(1, 1000, ErrorMessage = "页数必须大于0")]
        public int Page { get; set; }

        /// <summary>
        /// 每页容量
        /// </summary>
        [Range(1, 1000, ErrorMessage = "页容量必须大于0")]
        public int PageSize { get; set; }
    }

    /// <summary>
    /// Paged query for a driver's grab list. Status and OrderType are plain ints whose allowed
    /// values are given only in the comments.
    /// </summary>
    public class SnapOrderListInput : PageDto
    {
        /// <summary>
        /// 城市
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// 预约类型 1 立即 2预约
        /// </summary>
        public BookType BookType { get; set; }
        /// <summary>
        /// 用车类型 枚举值
        /// </summary>
        public int CarType { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public decimal Lng { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public decimal Lat { get; set; }
        /// <summary>
        /// 订单状态 0 抢单中 1 已抢 2 其他
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 1代表零担
        /// </summary>
        public int OrderType { get; set; }
    }

    /// <summary>
    /// Results of a grab attempt. Only success is 0; every refusal sits in the 3000 range, so
    /// callers can test for a nonzero value. 3014 is not used.
    /// </summary>
    public enum SnapOrderStatus
    {
        /// <summary>
        /// 成功抢到
        /// </summary>
        success = 0,
        /// <summary>
        /// 实名认证信息未提交
        /// </summary>
        baseInfoUnCheck = 3001,
        /// <summary>
        /// 会员保证金未缴纳
        /// </summary>
        bondInfoUnIn = 3002,
        /// <summary>
        /// 司机未完成上次交易
        /// </summary>
        hasNoPayOrder = 3003,
        /// <summary>
        /// 司机实名信息审核中
        /// </summary>
        baseInfoUnPass = 3004,
        /// <summary>
        /// 账号被禁用
        /// </summary>
        accountIsBlock = 3005,
        /// <summary>
        /// 订单已取消
        /// </summary>
        orderNotFound = 3006,
        /// <summary>
        /// 订单已被别人抢走
        /// </summary>
        orderHasOther = 3007,
        /// <summary>
        /// 超出服务范围
        /// </summary>
        validateNoPass = 3008,
        /// <summary>
        /// 未开通会员
        /// </summary>
        memberNoOpen = 3009,
        /// <summary>
        /// 司机未完成上次交易
        /// </summary>
        hasNoFinishedOrder = 3010,
        /// <summary>
        /// 实名认证信息审核中
        /// </summary>
        baseInfoChecking = 3011,
        /// <summary>
        /// 订单已取消
        /// </summary>
        orderCancel = 3012,
        /// <summary>
        /// 您目前的职业状态无法接单
        /// </summary>
        noDriverQuality = 3013,
        /// <summary>
        /// 你还没有被分配结算类型
        /// </summary>
        noSettledStatus = 3015,
        /// <summary>
        /// 你还没有被分配用车类别
        /// </summary>
        noWorkerTypeStatus = 3016,
        /// <summary>
        /// 您的车辆信息未完善
        /// </summary>
        noCarMember = 3017,
        /// <summary>
        /// 您的证件信息未完善
        /// </summary>
        noCardBack = 3018,

        /// <summary>
        /// 您有未缴纳押金的订单，赶紧缴纳吧
        /// </summary>
        showDialog = 3019,
        /// <summary>
        /// 需要先缴纳押金
        /// </summary>
        needPayDeposit = 3020,
        /// <summary>
        /// 需要新增押金
        /// </summary>
        needAddPayDeposit = 3021,
    }

    /// <summary>
    /// Freight price change: the new price is given with unit and vehicle counts instead of a
    /// package list.
    /// </summary>
    public class UpdateFreightOrderPackageInput
    {
        public string OrderNo { set; get; }

        /// <summary>
        /// Price checked against the order's new total; its currency and scale are not fixed here.
        /// </summary>
        public decimal CheckShipperPrice { set; get; }

        //计量单位件数
        public int UnitCount { set; get; }
        //依维柯份数
        public int CarCount { set; get; }
    }

    /// <summary>
    /// Package changes are sent as Guid-keyed counts, together with the expected price.
    /// </summary>
    public class UpdateOrderPackageInput
    {
        public string OrderNo { set; get; }

        public List<OrderPackageInput> Packages { get; set; }
        public decimal CheckShipperPrice { set; get; }

    }


    /// <summary>
    /// Worker package changes together with an optional supplementary note and picture.
    /// </summary>
    public class UpdateOrderWorkerPackageInput
    {
        public string OrderNo { set; get; }

        public List<OrderWorkerPackageInput> Packages { get; set; }

        public string supplyNotePic { get; set; }

        public string supplyNote { get; set; }

    }
    /// <summary>
    /// BigPackageId is a string even though other package ids are Guid or int.
    /// </summary>
    public class AddOrderPackageBigInput
    {
        public string OrderNo { set; get; }
        public int BigCount { set; get; }
        public string BigPackageId { set; get; }
    }

    /// <summary>
    /// City and car type lookup where the car type is a string id, not the int used in
    /// CityCarTypeInput.
    /// </summary>
    public class AreaCarTypeInput
    {
        public string CityName { get; set; }
        public string CarTypeId { get; set; }
    }

    public class CityCarTypeInput
    {
        public string CityName { get; set; }
        public int CarType { get; set; }
    }

    public class ShipperCarTypeInput
    {
        public int CarType { get; set; }
    }
}

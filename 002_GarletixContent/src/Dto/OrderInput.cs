using System;
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    public class OrderConentInfo
    {
        public string Id { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// Input for a freight or moving price estimate. Only City is validated.
    /// </summary>
    public class GetOrderChargeInput
    {
        /// <summary>
        /// 预估最小价格
        /// </summary>
        public decimal minValue { get; set; }

        /// <summary>
        /// 预估最大价格
        /// </summary>
        public decimal maxValue { get; set; }

        //是否需要司机 1-不需要 0-需要
        public int isNeedDriver { get; set; }
        //是否允许跨车型搬运
        public int allowOtherCar { get; set; }
        //是否要开发票
        public int needInvoice { get; set; }

        /// <summary>
        /// 所属城市
        /// </summary>
        [Required(ErrorMessage = "城市不为空")]
        public string City { get; set; }

        /// <summary>
        /// 运输方式
        /// </summary>
        public CarType CarType { get; set; }

        /// <summary>
        /// 搬家距离
        /// </summary>
        public int MoveDistance { get; set; }

        /// <summary>
        /// 需要人工服务
        /// </summary>
        public int NeedManual { get; set; }

        /// <summary>
        /// 订单地址
        /// </summary>
        public System.Collections.Generic.List<OrderAddress> Addresses { get; set; }

        /// <summary>
        /// 订单服务
        /// </summary>
        public System.Collections.Generic.List<OrderPackageInput> Packages { get; set; }
        /// <summary>
        /// 服务人员数量
        /// </summary>
        public int CanServicesPeopleCount { get; set; }
        /// <summary>
        /// 服务车辆数量
        /// </summary>
        public int CarCount { get; set; }

        /// <summary>
        /// 订单服务类型
        /// </summary>
        public int Ordertypes { get; set; }
        /// <summary>
        /// 楼层信息入参
        /// </summary>
        public int StartAddressFloor { get; set; }

        /// <summary>
        /// 楼层信息入参
        /// </summary>
        public int EndAddressFloor { get; set; }

        public int moveHomeType { get; set; }

        /// <summary>
        /// 体积
        /// </summary>
        public int unitCount { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string unitName { get; set; }

        /// <summary>
        /// 运输规格 例如汽车零担：['2','3','5']
        /// </summary>
        public System.Collections.Generic.List<string> capatity { get; set; }
    }

    /// <summary>
    /// 工匠订单预估价格
    /// </summary>
    public class GetWorkerOrderChargeInput
    {


        /// <summary>
        /// 楼层ID
        /// </summary>
        public int cid { get; set; }

        /// <summary>
        /// 楼层数量
        /// </summary>
        public int fenceCount { get; set; }

        /// <summary>
        /// 楼层单位
        /// </summary>
        public string fenceUnitName { get; set; }

        /// <summary>
        /// 楼层服务费
        /// </summary>
        public string fGuid { get; set; }

        /// <summary>
        /// 所属城市
        /// </summary>
        [Required(ErrorMessage = "城市不为空")]
        public string City { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int WorkerTypeCode { get; set; }

        /// <summary>
        /// 类型ID标识
        /// </summary>
        public Guid WorkerTypeAreaId { get; set; }

        /// <summary>
        /// 订单服务
        /// </summary>
        public System.Collections.Generic.List<OrderWorkerPackageInput> Packages { get; set; }

        /// <summary>
        /// 1-小时工 2-套餐
        /// </summary>
        public int FeeType { get; set; }

        /// <summary>
        /// 货主费用
        /// </summary>
        public decimal ShipperPrice { get; set; }

        public int CanServicesPeopleCount { get; set; }
    }


    public class OrderDiscountOutput
    {
        public decimal DiscountAmount { get; set; }
    }

    /// <summary>
    /// Breakdown of a quote. Amounts are decimal so sums stay exact.
    /// </summary>
    public class OrderChargeOutput
    {
        public int startMinHour { get; set; }
        public decimal Price { get; set; }
        public decimal Distance { get; set; }
        public decimal Freight { get; set; }
        public decimal PackPrice { get; set; }

        /// <summary>
        /// 人工服务费
        /// </summary>
        public decimal ManualPrice { get; set; }

        public decimal TimeoutPrice { get; set; }

        /// <summary>
        /// Labelled line items as display strings. They are not summed here.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> PriceDetails { get; set; }

        public decimal DiscountPrice { get; set; }

        /// <summary>
        /// 搬家人数参数ID
        /// </summary>
        public string PeopleNumPackageId { get; set; }

        /// <summary>
        /// 搬家车辆参数ID
        /// </summary>
        public string CarNumPackageId { get; set; }

        /// <summary>
        /// 起步价 例：5-2(5起步2公里)
        /// </summary>
        public string StartPriceStr { get; set; }

        /// <summary>
        /// 起步价格
        /// </summary>
        public decimal StartPrice { get; set; }

        /// <summary>
        /// 续公里价 例：3(3公里续1元)
        /// </summary>
        public string OverStartPriceStr { get; set; }

        /// <summary>
        /// 续公里价格
        /// </summary>
        public decimal OverStartPrice { get; set; }

        /// <summary>
        /// 高速费
        /// </summary>
        public decimal Over50Price { get; set; }

        /// <summary>
        /// 楼层费
        /// </summary>
        public decimal FloorPrice { get; set; }

        /// <summary>
        /// 议价订单信息价格（议价状态订单，可以用此字段值回显报价，免去再触发一次订单预估价格的操作）
        /// </summary>
        public decimal BargainPrice { get; set; }


        //和分析出来的途径点有关系(一程无趟、往返无趟)
        public int StopCount { get; set; }
        //和分析出来的途径点有关系(一程无趟、往返无趟)
        public decimal StopPrice { get; set; }
        //和分析出来的途径点有关系(一程无趟、往返无趟)
        public decimal HelpFee { get; set; }
        //设置访问参数
        public int isNeedDriver { get; set; }
    }
    /// <summary>
    /// 发送订单信息给司机
    /// </summary>
    public class PushOrderMsgInput
    {
        [Required(ErrorMessage = "城市不为空")]
        public string orderNo { get; set; }

        /// <summary>
        /// Range for the push. Its unit is not fixed by this type.
        /// </summary>
        public int rang { get; set; }
    }

    /// <summary>
    /// Required rejects a blank order number.
    /// </summary>
    public class ResetOrderInput
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        [Required(ErrorMessage = "订单号不为空")]
        public string OrderNo { get; set; }
    }

    public class DiscountOrderInput
    {
        /// <summary>
        /// 减免价格
        /// </summary>
        public decimal ShipperPrice { get; set; }
    }

    /// <summary>
    /// Changes time and addresses of an existing order. A null BookTime leaves the time unset.
    /// </summary>
    public class AlterOrderInput
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNo { get; set; }

        public System.Nullable<System.DateTime> BookTime { get; set; }

        public System.Collections.Generic.List<OrderAddress> Addresses { get; set; }
    }

    public class OrderTypeInput
    {
        public int OrderTypes { get; set; }
        public int miniType { get; set; }

        public decimal orderAmount { get; set; }
    }

    /// <summary>
    /// Full order creation. No field carries validation attributes, so checks happen elsewhere.
    /// </summary>
    public class AddOrderInput
    {
        public string payCompanyId { get; set; }

        public decimal calPrice { get; set; }

        /// <summary>
        /// 预估最小价格
        /// </summary>
        public decimal minValue { get; set; }

        /// <summary>
        /// 预估最大价格
        /// </summary>
        public decimal maxValue { get; set; }

        //是否需要司机 1-不需要 0-需要
        public int isNeedDriver { get; set; }


        // 标签

        public System.Collections.Generic.List<string> remarkTag { get; set; }

        //搬动距离
        public int moveDistance { get; set; }
        //打包费
        public int packFee { get; set; }
        //是否允许跨车型搬运
        public int allowOtherCar { get; set; }
        //是否允许拍照
        public int allowPhoto { get; set; }
        //是否拆车
        public int carGroup { get; set; }
        //体积
        public int unitCount { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string unitName { get; set; }

        /// <summary>
        /// 运输规格 例如汽车零担：['2','3','5']
        /// </summary>
        public System.Collections.Generic.List<string> capatity { get; set; }
        /// <summary>
        /// 所属城市
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 限制所属城市
        /// </summary>
        public string ValCity { get; set; }

        /// <summary>
        /// 下单方式
        /// </summary>
        public BookType BookType { get; set; }

        /// <summary>
        /// 预约服务时间
        /// </summary>
        public System.Nullable<System.DateTime> BookTime { get; set; }

        /// <summary>
        /// 运输方式
        /// </summary>
        public CarType CarType { get; set; }

        /// <summary>
        /// 需要人工服务
        /// </summary>
        public int NeedManual { get; set; }

        /// <summary>
        /// 订单地址
        /// </summary>
        public System.Collections.Generic.List<OrderAddress> Addresses { get; set; }

        /// <summary>
        /// 订单服务
        /// </summary>
        public System.Collections.Generic.List<OrderPackageInput> Packages { get; set; }
        /// <summary>
        /// 发布订单的端口类型
        /// </summary>
        public int TerminalType { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remarks { get; set; }
        /// <summary>
        /// 审核状态(0：订单不需要审核 1：预审核通过 2:预审核未通过 3：重新登记中 4：自定义编辑中)
        /// </summary>
        public int reviewStatus { get; set; }
        /// <summary>
        /// 审核未通过提示语
        /// </summary>
        public string reviewStatusMsg { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remarks2 { get; set; }

        /// <summary>
        /// 指定师傅接单
        /// </summary>
        public string SpecialdriverId { get; set; }

        /// <summary>
        /// 服务人员数量
        /// </summary>
        public int CanServicesPeopleCount { get; set; }

        /// <summary>
        /// 订单特征信息
        /// </summary>
        public string OrderFeatureDic { get; set; }

        /// <summary>
        /// 订单服务类型
        /// </summary>
        public int OrderTypes { get; set; }

        /// <summary>
        /// 优先指定师傅接单权限给师傅
        /// </summary>
        public string BenefitDriver { get; set; }

        public int MoveHomeType { get; set; }

        public decimal ShipperPrice { get; set; }

        /// <summary>
        /// 拍照信息
        /// </summary>
        public string OrderImgDic { get; set; }

        /// <summary>
        /// 是否需要发票
        /// </summary>
        public int IsNeedInvoice { get; set; }

        /// <summary>
        /// 接受师傅转议价
        /// </summary>
        public bool AccepptDealPrice { get; set; }

        /// <summary>
        /// 支付类型 0-余额支付 1-代发支付 2-微信支付 10-平台垫付 11-不需要支付
        /// 	
        /// 0余额
        /// 1微信
        /// 2支付宝
        /// </summary>
        public int payTurn { get; set; }
        /// <summary>
        /// 支付渠道
        /// 10 平台垫付
        /// 11 不需要支付
        /// </summary>
        public string channel { get; set; }
    }


    /// <summary>
    /// 发货
    /// </summary>
    public class DriverAddOrderInput
    {
        /// <summary>
        /// 所属城市
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 预约服务时间
        /// </summary>
        public System.Nullable<System.DateTime> BookTime { get; set; }

        /// <summary>
        /// 运输方式
        /// </summary>
        public CarType CarType { get; set; }

        /// <summary>
        /// 订单地址
        /// </summary>
        public System.Collections.Generic.List<OrderAddress> Addresses { get; set; }

        /// <summary>
        /// 发布订单的端口类型
        /// </summary>
        public int TerminalType { get; set; }
        /// <summary>
        /// 订单服务类型
        /// </summary>
        public int OrderTypes { get; set; }
        /// <summary>
        /// 订单价格
        /// </summary>
        public decimal OrderPrice { get; set; }
    }


    /// <summary>
    /// 添加大宗货物订单
    /// </summary>
    public class AddLargeOrderInput
    {
        /// <summary>
        /// 所属城市
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 预约服务时间
        /// </summary>
        public System.Nullable<System.DateTime> BookTime { get; set; }

        /// <summary>
        /// 订单地址
        /// </summary>
        public System.Collections.Generic.List<OrderAddress> Addresses { get; set; }

        /// <summary>
        /// 发布订单的端口类型
        /// </summary>
        public int TerminalType { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remarks { get; set; }
        /// <summary>
        /// 客户联系方式
        /// </summary>
        public string contactTel { get; set; }

        /// <summary>
        /// 服务类型名称
        /// </summary>
        public string serviceTypeName { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string PicArr { get; set; }
    }

    /// <summary>
    /// 审核信息
    /// </summary>
    public class ReviewOrderInput
    {
        /// <summary>
        /// 所属城市
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remarks2 { get; set; }

        /// <summary>
        /// 拍照信息
        /// </summary>
        public string OrderImgDic { get; set; }
    }
}

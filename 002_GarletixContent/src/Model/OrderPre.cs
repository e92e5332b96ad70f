using System;
using System.Collections.Generic;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单详情表
    /// </summary>
    [Serializable]
    [TableName("OrderPre")]
    [PrimaryKey("Id")]
    public class OrderPre
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 朋友编号以逗号分隔
        /// </summary>
        public string friendIds { get; set; }

        /// <summary>
        /// 总距离
        /// </summary>
        public decimal totalDistance { get; set; }

        /// <summary>
        /// Kept separate from totalDistance. Both are decimal and stored independently, so they
        /// need not match.
        /// </summary>
        public decimal businessDistance { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal payAmount { get; set; }

        /// <summary>
        /// 使用优惠券
        /// </summary>
        public Guid? userDiscount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal discountAmount { get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? finishTime { get; set; }

        /// <summary>
        /// 是否支付（0、未支付;1.已支付）
        /// </summary>
        public int isPay { get; set; }

        /// <summary>
        /// 车型
        /// </summary>
        public int carType { get; set; }

        /// <summary>
        /// bookType is an int with no values listed here. bookTime below is non-nullable, so an
        /// order saved without a booking time stores DateTime.MinValue.
        /// </summary>
        public int bookType { get; set; }

        /// <summary>
        /// Not nullable, unlike serviceTime, so "no time set" cannot be told apart from MinValue.
        /// </summary>
        public DateTime bookTime { get; set; }

        /// <summary>
        /// 地区名称
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string valcity { get; set; }


        /// <summary>
        /// 货主编号
        /// </summary>
        public Guid shipperId { get; set; }

        /// <summary>
        /// 货主姓名
        /// </summary>
        public string shipperName { get; set; }

        /// <summary>
        /// 商家编号
        /// </summary>
        public Guid? businessId { get; set; }

        /// <summary>
        /// 司机姓名
        /// </summary>
        public string businessName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 备注2
        /// </summary>
        public string remark2 { get; set; }

        /// <summary>
        /// 起点
        /// </summary>
        public string startAddress { get; set; }

        /// <summary>
        /// 终点
        /// </summary>
        public string endAddress { get; set; }

        /// <summary>
        /// 发货人电话
        /// </summary>
        public string shipperTel { get; set; }

        /// <summary>
        /// 司机电话
        /// </summary>
        public string businessTel { get; set; }

        /// <summary>
        /// isInvoice is a bool, while isNeedInvoice further down is an int. They are separate
        /// columns and are not kept in step here.
        /// </summary>
        public bool isInvoice { get; set; }

        /// <summary>
        ///经度
        /// </summary>
        public decimal lng { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        public decimal lat { get; set; }

        /// <summary>
        /// The "Pre" payment fields (payTypePre, transNoPre, payTimePre) record a separate payment
        /// from payType, transNo and payTime. Each set is written on its own.
        /// </summary>
        public int payTypePre { get; set; }
        /// <summary>
        /// 第三方交易号
        /// </summary>
        public string transNoPre { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime? payTimePre { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public int payType { get; set; }
        /// <summary>
        /// 第三方交易号
        /// </summary>
        public string transNo { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime? payTime { get; set; }
        /// <summary>
        /// 是否取消订单处理
        /// </summary>
        public int cancelStatus { get; set; }
        /// <summary>
        /// 价格详情
        /// </summary>
        public string priceDetails { get; set; }

        /// <summary>
        /// 订单评价ID
        /// </summary>
        public Guid evaluateID { get; set; }


        #region 起始点经纬度

        /// <summary>
        /// Start and end coordinates are decimal, so stored values keep their exact digits.
        /// </summary>
        public decimal StartAddressesLng { get; set; }

        public decimal StartAddressesLat { get; set; }

        public decimal EndAddressesLng { get; set; }

        public decimal EndAddressesLat { get; set; }
        #endregion

        /// <summary>
        /// 下单方式0货主; 1司机
        /// </summary>
        public int TerminalType { get; set; }

        #region 取消订单新加2018-01-04
        /// <summary>
        /// 调整接单时，取消订单的说明
        /// </summary>
        public string changeStatusNote { get; set; }
        #endregion


        #region 订单起始时间
        /// <summary>
        /// 【抢单】 抢单成功时的时间
        /// </summary>
        public DateTime? SnapOrderTime { get; set; }
        #endregion

        #region 取消订单时，填写的取消原因
        /// <summary>
        /// 取消原因
        /// </summary>
        public string CancelRemarks { get; set; }
        #endregion

        #region 订单时间流程相关初始始发时间与终点到达时间
        /// <summary>
        /// 【离开出发地】。当司机或服务拿或指派开启后显示，每开启一次刷新一次时间
        /// </summary>
        public DateTime? departureTime { get; set; }

        /// <summary>
        /// 【到达目的地】。 当司机或服务拿或指派结束后显示，每结束一次刷新一次时间
        /// </summary>
        public DateTime? businessArrivedTime { get; set; }
        #endregion

        #region  订单分配给哪一个拼车点
        /// <summary>
        /// Nullable, so null means the order is not assigned to any pooling point.
        /// </summary>
        public Guid? SpecialBusinessId { get; set; }
        #endregion


        #region  订单类型
        /// <summary>
        /// OrderTypes is copied into PartnerOrderInviter.OrderTypes, so changing its values affects
        /// both tables.
        /// </summary>
        public int OrderTypes { get; set; }
        #endregion


        /// <summary>
        /// 系统单标记，0、正常单;1.系统单
        /// </summary>
        public int SystemOrder { get; set; }

        /// <summary>
        /// Not a column: the repository skips it. It stays null after a load unless the items are
        /// fetched and assigned separately.
        /// </summary>
        [Ignore()]
        public List<OrderItem> Addresses { get; set; }

        /// <summary>
        /// Not persisted, like Addresses. It must be filled by hand and is lost on save.
        /// </summary>
        [Ignore()]
        public List<OrderPackage> Packages { get; set; }

        #region 车货匹配用
        /// <summary>
        /// 自定义标签
        /// </summary>
        public int survivalState { get; set; }

        /// <summary>
        /// 自定义备注 存储拼特色
        /// </summary>
        public string survivalRemark { get; set; }
        #endregion

        /// <summary>
        /// needManual is an int flag stored beside manualPrice and CanServicesPeopleCount. No
        /// values are listed here.
        /// </summary>
        public int needManual { get; set; }
        /// <summary>
        /// 可服务人数
        /// </summary>
        public int CanServicesPeopleCount { get; set; }
        /// <summary>
        /// 原人工价
        /// </summary>
        public decimal manualPrice { get; set; }

        /// <summary>
        /// This status is separate from cancelStatus, CheckStatus, LockStatus and reviewStatus.
        /// Each is its own int column.
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 预计物流费
        /// </summary>
        public decimal freight { get; set; }

        /// <summary>
        /// 小件费
        /// </summary>
        public decimal packageAmount { get; set; }

        /// <summary>
        /// 搬家服务报价
        /// </summary>
        public decimal workAmount { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string carNo { get; set; }

        /// <summary>
        /// 干活地址
        /// </summary>
        public string workAddress { get; set; }

        /// <summary>
        /// 停车地址
        /// </summary>
        public string stopAddress { get; set; }
        /// <summary>
        /// 添加预约时间
        /// </summary>
        public DateTime? serviceTime { get; set; }
        /// <summary>
        /// 司机到达停车地址时间
        /// </summary>
        public DateTime? ArrivedStopAdressTime { get; set; }

        /// <summary>
        /// 司机离开停车地址时间
        /// </summary>
        public DateTime? LeaveStopAdressTime { get; set; }

        /// <summary>
        /// 服务完成时间
        /// </summary>
        public DateTime? serviceCompletedTime { get; set; }

        /// <summary>
        /// 开始装车时间
        /// </summary>
        public DateTime? workLoadingTime { get; set; }

        /// <summary>
        /// 装车完成时间
        /// </summary>
        public DateTime? workLoadCompletedTime { get; set; }

        /// <summary>
        /// 开始卸车时间
        /// </summary>
        public DateTime? workUnloadingTime { get; set; }

        /// <summary>
        /// 卸车完成时间
        /// </summary>
        public DateTime? workUnloadCompletedTime { get; set; }

        /// <summary>
        /// 拼车组ID
        /// </summary>
        public Guid GroupId { get; set; }

        /// <summary>
        /// 是否拼车 0、不是;1.是
        /// </summary>
        public int isCarGroupOrder { get; set; }

        /// <summary>
        /// 是否已经到了指定地方
        /// </summary>
        public bool IsArrivedStopAdress { get; set; }

        /// <summary>
        /// 装车需求几台车
        /// </summary>
        public int CarCount { get; set; }

        /// <summary>
        /// 订单特色
        /// </summary>
        public string OrderFeatureDic { get; set; }

        /// <summary>
        /// 师傅个人照片
        /// </summary>
        public string WorkerPic { get; set; }

        /// <summary>
        /// PreAmount is kept apart from payAmount and totalAmount. Nothing here ties them together.
        /// </summary>
        public decimal PreAmount { get; set; }

        /// <summary>
        /// SnapLng and SnapLat record a position apart from lng and lat and from the start and end
        /// coordinates.
        /// </summary>
        public decimal SnapLng { get; set; }

        public decimal SnapLat { get; set; }

        /// <summary>
        /// CheckStatus is a plain int with no values defined here.
        /// </summary>
        public int CheckStatus { get; set; }

        /// <summary>
        /// ParentId and GrandpaId match the fields of the same names on PartnerOrderInviter.
        /// Guid.Empty stands for none, since they are not nullable.
        /// </summary>
        public Guid ParentId { get; set; }

        public Guid GrandpaId { get; set; }

        /// <summary>
        /// SumBonus matches PartnerOrderInviter.SumBonus. Neither class enforces that the two
        /// agree.
        /// </summary>
        public decimal SumBonus { get; set; }

        /// <summary>
        /// Nullable cancel time. IsSetCancleTime is stored separately, so the two can disagree.
        /// </summary>
        public DateTime? cancleTime { get; set; }

        /// <summary>
        /// This bool is its own column and is not derived from cancleTime.
        /// </summary>
        public bool IsSetCancleTime { get; set; }
        /// <summary>
        /// 取消原因类型
        /// </summary>
        public int ReasonType { get; set; }
        /// <summary>
        ///始发地楼层
        /// </summary>
        public int StartAddressFloor { get; set; }

        /// <summary>
        ///目的地楼层
        /// </summary>
        public int EndAddressFloor { get; set; }

        /// <summary>
        ///搬家类型
        /// </summary>
        public int MoveHomeType { get; set; }

        /// <summary>
        ///是否已经报警
        /// </summary>
        public int CallPolice { get; set; }

        /// <summary>
        ///报警时间
        /// </summary>
        public DateTime? PoliceTime { get; set; }

        /// <summary>
        ///警察经度
        /// </summary>
        public decimal PoliceLng { get; set; }

        /// <summary>
        ///警察纬度
        /// </summary>
        public decimal PoliceLat { get; set; }



        /// <summary>
        /// 订单锁定状态
        /// </summary>
        public int LockStatus { get; set; }

        /// <summary>
        /// 渠道编号
        /// </summary>
        public string channel { get; set; }

        /// <summary>
        /// 司机类型
        /// </summary>
        public string channelType { get; set; }

        /// <summary>
        /// channelPos is text kept beside channel and channelType. No format is defined here.
        /// </summary>
        public string channelPos { get; set; }

        /// <summary>
        ///是否需要开发票（0、不需要;1.需要）
        /// </summary>
        public int isNeedInvoice { get; set; }

        /// <summary>
        /// 附加搬家人员价格
        /// </summary>
        public decimal addMoveHomePrice { get; set; }
        /// <summary>
        /// 装车费
        /// </summary>
        public decimal initOnePrice { get; set; }
        /// <summary>
        /// 高速费
        /// </summary>
        public decimal checkOnePrice { get; set; }

        /// <summary>
        /// 是否会同步
        /// </summary>
        public bool AccepptDealPrice { get; set; }

        /// <summary>
        /// 是否能继续支付
        /// </summary>
        public int payTurn { get; set; }

        /// <summary>
        /// 是否待询价订单
        /// </summary>
        public int OffLine { get; set; }

        /// <summary>
        /// 匹配到的订单编号
        /// </summary>
        public int IsMatchOrder { get; set; }
        /// <summary>
        /// 后台操作用户ID
        /// </summary>
        public string TelRecord { get; set; }

        /// <summary>
        /// 1 需要优先分配
        /// </summary>
        public int FollowOrder { get; set; }

        /// <summary>
        /// FollowUser is text, while FollowOrder is an int flag. They are separate columns.
        /// </summary>
        public string FollowUser { get; set; }
        /// <summary>
        /// 1 系统自动打电话
        /// </summary>
        public int SysTel { get; set; }
        /// <summary>
        ///IP地址
        /// </summary>
        public string Ip { get; set; }
        /// <summary>
        /// 无效订单 1 无效订单
        /// </summary>
        public int InvalidOrder { get; set; }

        /// <summary>
        /// 合伙人邀请货主个数
        /// </summary>
        public int PartnerCount { get; set; }

        /// <summary>
        /// 订单安检类型
        /// </summary>
        public int reviewStatus { get; set; }

        /// <summary>
        /// 安检原因
        /// </summary>
        public string reviewStatusMsg { get; set; }
    }
}

using System;
using System.Collections.Generic;

using Garletix.Repository;
namespace Garletix.Content.Model
{
    ///<summary>
    ///订单
    ///</summary>
    [Serializable]
    [TableName("Order")]
    [PrimaryKey("Id")]
    public class Order
    {
        #region Public Properties
        ///<summary>
        ///编号
        ///</summary>
        public Guid id { get; set; }

        ///<summary>
        ///订单号
        ///</summary>
        public string orderNo { get; set; }

        ///<summary>
        ///车主编号
        ///</summary>
        public string friendIds { get; set; }

        ///<summary>
        ///总行驶距离
        ///</summary>
        public decimal totalDistance { get; set; }

        ///<summary>
        ///商务行驶距离
        ///</summary>
        public decimal businessDistance { get; set; }

        ///<summary>
        ///总计金额
        ///</summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 补充说明图片
        /// </summary>

        public string supplyNotePic { get; set; }

        ///<summary>
        ///补充说明
        ///</summary>
        public string supplyNote { get; set; }

        ///<summary>
        ///现付金额
        ///</summary>
        public decimal payAmount { get; set; }

        ///<summary>
        ///使用的折扣券
        ///</summary>
        public Guid? userDiscount { get; set; }

        ///<summary>
        ///抵用金额
        ///</summary>
        public decimal discountAmount { get; set; }

        ///<summary>
        ///下单时间
        ///</summary>
        public DateTime createTime { get; set; }

        ///<summary>
        ///完成时间
        ///</summary>
        public DateTime? finishTime { get; set; }

        ///<summary>
        ///是否支付 0 未支付 1 已支付
        ///</summary>
        public int isPay { get; set; }

        ///<summary>
        ///装货员数量
        ///</summary>
        public int checkedCount { get; set; }

        ///<summary>
        ///VIP人数
        ///</summary>
        public int vipCount { get; set; }

        ///<summary>
        ///要求车型
        ///</summary>
        public int carType { get; set; }

        ///<summary>
        ///付款状态 0 未付款 1 已付款
        ///</summary>
        public int paidCheck { get; set; }

        ///<summary>
        ///类型 0 装货 1 装卸货
        ///</summary>
        public int bookType { get; set; }

        ///<summary>
        ///预约时间 到点出发时间
        ///</summary>
        public DateTime bookTime { get; set; }

        ///<summary>
        ///接单时间
        ///</summary>
        public DateTime? checkTime { get; set; }

        ///<summary>
        ///市
        ///</summary>
        public string areaName { get; set; }

        ///<summary>
        ///区
        ///</summary>
        public string valcity { get; set; }

        ///<summary>
        ///地域名称
        ///</summary>
        public string countryName { get; set; }

        ///<summary>
        ///发货人用户ID
        ///</summary>
        public Guid shipperId { get; set; }

        ///<summary>
        ///发货人
        ///</summary>
        public string shipperName { get; set; }

        ///<summary>
        ///商家编号
        ///</summary>
        public Guid? businessId { get; set; }

        ///<summary>
        ///商家名称
        ///</summary>
        public string businessName { get; set; }

        ///<summary>
        ///备注
        ///</summary>
        public string remark { get; set; }

        ///<summary>
        ///备注2
        ///</summary>
        public string remark2 { get; set; }

        ///<summary>
        ///出发地址
        ///</summary>
        public string startAddress { get; set; }

        ///<summary>
        ///目的地址
        ///</summary>
        public string endAddress { get; set; }

        ///<summary>
        ///货主电话
        ///</summary>
        public string shipperTel { get; set; }

        /// <summary>
        /// 企业id
        /// </summary>

        public string companyId { get; set; }
        /// <summary>
        /// 选择的工人Id
        /// </summary>
        public string specialworkerids { get; set; }

        /// <summary>
        /// orderUserType has no description and no value set here. Compare it with the writers
        /// before adding new codes.
        /// </summary>
        public int orderUserType { get; set; }

        /// <summary>
        /// businessTel is stored on the order next to businessName, apart from the business record,
        /// so it keeps the value written when the order was saved.
        /// </summary>
        public string businessTel { get; set; }
		/// <summary>
		/// 是否开具发票
		/// </summary>
		public bool isInvoice { get; set; }

        /// <summary>
        /// 是否修改过预约时间
        /// </summary>
        public int alterTimeStatus { get; set; }

        /// <summary>
        /// 地址经度
        /// </summary>

        public decimal lng { get; set; }

        /// <summary>
        /// 地址纬度
        /// </summary>

        public decimal lat { get; set; }

        /// <summary>
        /// 预付款方式
        /// </summary>

        public int payTypePre { get; set; }

        /// <summary>
        /// 预付款交易号
        /// </summary>

        public string transNoPre { get; set; }

        /// <summary>
        /// 预付款支付时间
        /// </summary>

        public DateTime? payTimePre { get; set; }

        /// <summary>
        /// 尾款方式
        /// </summary>

        public int payType { get; set; }

        /// <summary>
        /// 尾款交易号
        /// </summary>

        public string transNo { get; set; }

        /// <summary>
        /// 尾款支付时间
        /// </summary>

        public DateTime? payTime { get; set; }

        /// <summary>
        /// 取消状态（0：正常取消，1：异常取消）
        /// </summary>

        public int cancelStatus { get; set; }

        /// <summary>
        ///价格明细
        /// </summary>

        public string priceDetails { get; set; }

        /// <summary>
        /// evaluateID is a non-nullable Guid, so an order with no evaluation still holds a value.
        /// Callers cannot test it against null.
        /// </summary>
        public Guid evaluateID { get; set; }

        /// <summary>
        /// 起始地址经度
        /// </summary>

        public decimal StartAddressesLng { get; set; }

        /// <summary>
        /// 起始地址纬度
        /// </summary>

        public decimal StartAddressesLat { get; set; }

        /// <summary>
        /// 目的地址经度
        /// </summary>

        public decimal EndAddressesLng { get; set; }

        /// <summary>
        /// 目的地址纬度
        /// </summary>

        public decimal EndAddressesLat { get; set; }

        /// <summary>
        /// 订单来自渠道
        /// 0：来自自家渠道 1：实时调度
        /// </summary>

        public int TerminalType { get; set; }

        /// <summary>
        /// 取消订单时修改状态的备注
        /// </summary>

        public string changeStatusNote { get; set; }

        /// <summary>
        /// 抢单时间
        /// </summary>
	
        public DateTime? SnapOrderTime { get; set; }

        /// <summary>
        /// 司机取消原因
        /// </summary>
		
        public string CancelRemarks { get; set; }

        /// <summary>
        /// 抢过此单的司机Id
        /// </summary>
		
        public string snapDriverIds { get; set; }

        /// <summary>
        /// 货主出发时间（门上取货时间）
        /// </summary>
		
        public DateTime? departureTime { get; set; }

        /// <summary>
        /// 商家到达时间
        /// </summary>
		
        public DateTime? businessArrivedTime { get; set; }

        /// <summary>
        /// SpecialBusinessId is nullable, unlike GroupId and evaluateID. An order may have no
        /// special business at all.
        /// </summary>
        public Guid? SpecialBusinessId { get; set; }

        /// <summary>
        /// 订单类型
        /// </summary>
		
		public int OrderTypes { get; set; }

        /// <summary>
        /// IsUsedWorkerOrder is an int flag with no value set defined here.
        /// </summary>
        public int IsUsedWorkerOrder { get; set; }
        /// <summary>
        /// 是否受欢迎
        /// 
        /// </summary>
        public int SystemOrder { get; set; }

        /// <summary>
        /// Addresses is marked Ignore, so it is not a column. It stays unset after a load until the
        /// OrderItem rows with the same orderNo are fetched and assigned.
        /// </summary>
        [Ignore]
        public List<OrderItem> Addresses
        {
            // Plain auto-property. The list is not created by the class, so callers must check for
            // null before adding.
            get;
            set;
        }

        /// <summary>
        /// Packages is also Ignore, filled from OrderPackage rows matched by orderNo. Saving the
        /// order does not save these rows.
        /// </summary>
        [Ignore]
        public List<OrderPackage> Packages
        {
            get;
            set;
        }
        /// <summary>
        /// survivalState and survivalRemark have no descriptions. They are mapped columns like the
        /// other plain properties.
        /// </summary>
        public int survivalState { get; set; }

        public string survivalRemark { get; set; }

        public int needManual { get; set; }

        /// <summary>
        /// CanServicesPeopleCount has no Ignore attribute, so it maps to a column even though it is
        /// written as an expanded property.
        /// </summary>
        public int CanServicesPeopleCount
        {
            get;
            set;
        }
        /// <summary>
        /// manualPrice sits beside needManual and OrderFeatureDic2. It holds a manually set price
        /// as a decimal.
        /// </summary>
        public decimal manualPrice { get; set; }

        /// <summary>
        /// status has no value set described in this class. cancelStatus, cancelCount and
        /// reviewStatus are kept separately from it.
        /// </summary>
        public int status { get; set; }

        public int cancelCount { get; set; }

        /// <summary>
        /// freight, packageAmount and workAmount are separate decimal amounts. The class does not
        /// compute totalAmount from them, so keep them consistent when writing.
        /// </summary>
        public decimal freight { get; set; }
        public decimal packageAmount { get; set; }

        /// <summary>
        /// carNo, workAddress and stopAddress are free text. stopAddress pairs with
        /// IsArrivedStopAdress and the StopAdress times.
        /// </summary>
        public string carNo { get; set; }
        public string workAddress { get; set; }
        public string stopAddress { get; set; }
        public decimal workAmount { get; set; }
        /// <summary>
        /// 服务时间
        /// </summary>

        public DateTime? serviceTime { get; set; }

        /// <summary>
        /// 达到预约地开始装箱时间
        /// </summary>

        public DateTime? ArrivedStopAdressTime { get; set; }

        /// <summary>
        /// 离开预约地时间
        /// </summary>

        public DateTime? LeaveStopAdressTime { get; set; }

        /// <summary>
        /// 装箱完成时间
        /// </summary>

        public DateTime? serviceCompletedTime { get; set; }

        /// <summary>
        /// 提货地装载开始时间
        /// </summary>

        public DateTime? workLoadingTime { get; set; }

        /// <summary>
        /// 提货地装载完成时间
        /// </summary>

        public DateTime? workLoadCompletedTime { get; set; }

        /// <summary>
        /// 卸货开始时间
        /// </summary>

        public DateTime? workUnloadingTime { get; set; }

        /// <summary>
        /// 卸货完成时间
        /// </summary>

        public DateTime? workUnloadCompletedTime { get; set; }

        /// <summary>
        /// 车组Id
        /// </summary>

        public Guid GroupId { get; set; }

        /// <summary>
        /// 是否车组订单
        /// </summary>

        public int isCarGroupOrder { get; set; }

        /// <summary>
        /// 司机是否到达预约地址
        /// </summary>

        public bool IsArrivedStopAdress { get; set; }

        /// <summary>
        /// 预约地址与提货地址不一致时，    司机的跑腿距离超出当前的缓冲范围 则加价 并 弹窗提示 同意后可接该订单
        /// </summary>

        public int CarGroup { get; set; }

        /// <summary>
        /// 是否市场订单（市场订单可多次抢单）
        /// </summary>

        public bool IsMarketOrder { get; set; }

        /// <summary>
        /// 车辆数量
        /// </summary>

        public int CarCount { get; set; }

        /// <summary>
        /// 车组订单拉起订单特征值备份
        /// </summary>
        public string OrderFeatureDic { get; set; }

        /// <summary>
        /// 支持人工改价订单的特征值
        /// </summary>
        public string OrderFeatureDic2 { get; set; }

        /// <summary>
        /// 工人装车照片
        /// </summary>
        public string WorkerPic { get; set; }

        /// <summary>
        /// 搬家打包衣物照片
        /// </summary>
        public string ClothesPic { get; set; }

        /// <summary>
        /// 是否审核通过
        /// </summary>
        public int clothesCheckStatus { get; set; }

        /// <summary>
        /// 司机已预付金额
        /// </summary>
        public decimal PreAmount { get; set; }

        /// <summary>
        /// 司机抢单时的Lng
        /// </summary>
        public decimal SnapLng { get; set; }

        /// <summary>
        /// 司机抢单时的Lat
        /// </summary>
        public decimal SnapLat { get; set; }

        /// <summary>
        /// 司机审核状态
        /// </summary>
        public int CheckStatus { get; set; }

        /// <summary>
        /// 二级推荐人Id
        /// </summary>
        public Guid ParentId { get; set; }
        /// <summary>
        /// 三级推荐人Id
        /// </summary>
        public Guid GrandpaId { get; set; }
        /// <summary>
        /// 完成订单时的总加价
        /// </summary>
        public decimal SumBonus { get; set; }
        /// <summary> 
        /// 允许取消订单时间
        /// </summary>
        public DateTime? cancleTime { get; set; }

        /// <summary>
        /// 是否设置过取消时间，设置过为True，反之为False
        /// </summary>
        public bool IsSetCancleTime { get; set; }

        /// <summary>
        ///  1: 老司机  2：新司机
        /// </summary>
        public int ReasonType { get; set; }

        /// <summary>
        ///  起始地楼层
        /// </summary>
        public int StartAddressFloor { get; set; }

        /// <summary>
        /// 目的地楼层
        /// </summary>
        public int EndAddressFloor { get; set; }

        /// <summary>
        /// 搬家类型 3-4 小策，2-3 大策 3-4 约 2-3
        /// </summary>
        public int MoveHomeType { get; set; }

        /// <summary>
        /// 报警
        /// </summary>
        public int CallPolice { get; set; }

        /// <summary>
        /// 报警时间
        /// </summary>
        public DateTime? PoliceTime { get; set; }
        /// <summary>
        /// 报警 经度
        /// </summary>
        public decimal PoliceLng { get; set; }

        /// <summary>
        /// 报警 纬度
        /// </summary>
        public decimal PoliceLat { get; set; }

        /// <summary>
        /// 锁定订单
        /// </summary>
        public int LockStatus { get; set; }

        /// <summary>
        /// 渠道 菜单-网址-二维码-价格-申请接入-实时调度
        /// </summary>
        public string channel { get; set; }

        /// <summary>
        /// 渠道类型 A1-大王调度 A2-二维码 P1 地图服务-一公里 P2 地图服务-公里前
        /// </summary>
        public string channelType { get; set; }

        /// <summary>
        /// 渠道详情 公众号- 微信-默认
        /// </summary>
        public string channelPos { get; set; }

        /// <summary>
        /// 是否需要发票
        /// </summary>
        public int isNeedInvoice { get; set; }

        /// <summary>
        /// 追加搬家费
        /// </summary>
        public decimal addMoveHomePrice { get; set; }

        /// <summary>
        /// 初装费用
        /// </summary>
        public decimal initOnePrice { get; set; }

        /// <summary>
        /// 验收费
        /// </summary>
        public decimal checkOnePrice { get; set; }

        /// <summary>
        /// 司机端核价
        /// </summary>
        public decimal calPrice { get; set; }

        /// <summary>
        /// 大王调度订单 ： 司机可选择接单（已弃用）
        /// </summary>
        public bool AccepptDealPrice { get; set; }
        /// <summary>
        /// 尾款支付轮次
        /// </summary>
        public int payTurn { get; set; }
        /// <summary>
        /// 线下订单
        /// </summary>
        public int OffLine { get; set; }

        /// <summary>
        /// IsMatchOrder is an int flag with no value set defined here.
        /// </summary>
        public int IsMatchOrder { get; set; }
        /// <summary>
        /// 拨打订单联系人电话记录
        /// </summary>
        public string TelRecord { get; set; }
        /// <summary>
        /// 备注2 标记 某些标记属性的 备注
        /// </summary>
        public string RemarkTag { get; set; }

        /// <summary>
        /// 是否跟单
        /// </summary>
        public int FollowOrder { get; set; }
        /// <summary>
        /// 跟单人
        /// </summary>
        public string FollowUser { get; set; }

        /// <summary>
        /// 后台拨打该司机次数
        /// </summary>
        public int SysTel { get; set; }

        /// <summary>
        /// 电话接单数量 
        /// </summary> 
        public int TelUserCount { get; set; }
        /// <summary>
        /// 电话录单者的Ip
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        ///  是否为真实订单 0 真实 1 无效
        /// </summary>
        public int InvalidOrder { get; set; }

        /// <summary>
        /// 合作人数
        /// </summary>
        public int PartnerCount { get; set; }

        /// <summary>
        /// 审核状态 -1:审核失败,0：司机提交审核 1:审核通过
        /// </summary>
        public int reviewStatus { get; set; }

        /// <summary>
        /// 审核状态描述
        /// </summary>
        public string reviewStatusMsg { get; set; }

        /// <summary>
        /// 搬砖件数
        /// </summary>
        public int unitCount { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string unitName { get; set; }

        /// <summary>
        /// 载重类型（3-4,搬家时有）
        /// </summary>
        public string capatity { get; set; }

        /// <summary>
        /// 是否需要跟车 1-是 2-否
        /// </summary>
        public int isNeedDriver { get; set; }

        /// <summary>
        /// 是否允许上传现场图片 1-允许 0-不允许
        /// </summary>
        public int allowPhoto { get; set; }

        /// <summary>
        /// 仅限该车 1-允许 2-不允许
        /// </summary>
        public int allowOtherCar { get; set; }

        /// <summary>
        /// 跟单人标记值
        /// </summary>
        public string AreaUserId { get; set; }

        /// <summary>
        ///  备注 用于管理员备注订单
        /// </summary>
        public string MajorRemark { get; set; }

        /// <summary>
        ///  订单是否锁定
        /// </summary>
        public bool IsAreaUserLock { get; set; }

        /// <summary>
        /// SceneMobile is a phone number kept as a string apart from shipperTel and businessTel.
        /// </summary>
        public string SceneMobile { get; set; }

        /// <summary>
        /// IsPartnerOrder is a bool, while the other partner field, PartnerCount, counts people.
        /// </summary>
        public bool IsPartnerOrder { get; set; }

        /// <summary>
        /// clothesUploadTime is nullable, so it stays null until ClothesPic is uploaded.
        /// clothesCheckStatus holds the review result separately.
        /// </summary>
        public DateTime? clothesUploadTime { get; set; }
        #endregion
    }
}

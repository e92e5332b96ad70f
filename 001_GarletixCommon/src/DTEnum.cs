namespace Garletix.Common
{
    /// <summary>
    /// Most enums here start at 1, so an unset field or default value of 0 matches no named member.
    /// Only DiscountStatus and orderDistanceStrategy begin at 0. UserType shares 1 to 3 with
    /// DTEnums.UserTypeEnum but has nothing for Sale (4).
    /// </summary>
    public class DTEnum
    {
        /// <summary>
        /// 预约方式
        /// </summary>
        public enum BookType
        {
            /// <summary>
            /// 现在
            /// </summary>
            Now = 1,
            /// <summary>
            /// 预约时间
            /// </summary>
            Order = 2,
            now = Now,
            book = Order
        }

        public enum CarType
        {
            /// <summary>
            /// 面包
            /// </summary>
            MianBaoChe = 1,
            /// <summary>
            /// 金杯
            /// </summary>
            JinBei = 2,
            /// <summary>
            /// 厢货
            /// </summary>
            XiangHuo = 3,
            /// <summary>
            /// 计价车型(按里程计费)
            /// </summary>
            metercar = 4
        }
        public enum DiscountStatus
        {
            // 未使用
            NoUse=0,
            // 已经使用
            Used=1
        }
        /// <summary>
        /// 司机工作订单类型
        /// </summary>
        public enum DriverOrderType
        {
            /// <summary>
            /// 货找车
            /// </summary>
            Freight = 2,
            /// <summary>
            /// 车找货的特需车运营
            /// </summary>
            SpecialCar = 5
        }

        /// <summary>
        /// 消息类型
        /// </summary>
        public enum MessageType
        {
            /// <summary>
            /// 系统消息
            /// </summary>
            Sys = 1,
            /// <summary>
            /// 订单信息
            /// </summary>
            Order = 2,
            /// <summary>
            /// 优惠信息
            /// </summary>
            Discount = 3,
            /// <summary>
            /// 提现消息
            /// </summary>
            WithDraw = 4,
            /// <summary>
            /// 注册消息
            /// </summary>
            Register = 5,
            /// <summary>
            /// 系统消息减少账户余额
            /// </summary>
            SystemMinus = 9,
            /// <summary>
            /// 系统消息增加账户余额
            /// </summary>
            SystemPlus = 11,
            System = Sys,
            SystemMsg = Sys,
            system_notice = Sys,
            Public = Sys,
            通知 = Sys,
            ExtractCash = WithDraw,
            提现通知 = WithDraw
        }

        /// <summary>
        /// 消息接收人
        /// </summary>
        public enum MsgGetType
        {
            /// <summary>
            /// 司机
            /// </summary>
            B = 1,
            /// <summary>
            /// 货主
            /// </summary>
            C = 2,
            /// <summary>
            /// 货主+司机
            /// </summary>
            BC = 3,

            /// <summary>
            /// BC is 3, the sum of B and C. The enum is not marked [Flags], so other sums, such as
            /// B + W, name no member.
            /// </summary>
            W = 4,
            Driver = B,
            Business = B,
            司机 = B,
            User = C,
            Endorser = C,
            OrderState = C,
            POINTS = C,
            账户类信息 = C,
            派单 = C,
            司机端 = C,
            司机端com = C,
            发送给雇主 = C,
            All = BC,
            region = BC,
            Worker = W,
            发送给工人 = W,
            司机小程序 = W,
            公信宝信鸽 = W
        }

        /// <summary>
        /// AppAndPhone is 3, the sum of App and Phone (1 + 2).
        /// </summary>
        public enum MsgSendType
        {
            /// <summary>
            /// App推送
            /// </summary>
            App = 1,
            /// <summary>
            /// 短信推送
            /// </summary>
            Phone = 2,
            /// <summary>
            /// 两个一起推送
            /// </summary>
            AppAndPhone = 3,
            push = App,
            Single = App,
            SignalSend = App,
            点对点 = App,
            System = App,
            司机 = App,
            More = Phone,
            All = AppAndPhone,
            AllSend = AppAndPhone
        }

        public enum OrderAddressType
        {
            /// <summary>
            /// 拉货地址
            /// </summary>
            Start = 1,
            /// <summary>
            /// 装货地址
            /// </summary>
            Stop = 2,
            /// <summary>
            /// 送货地址
            /// </summary>
            End = 3,
            start = Start,
            START = Start,
            passing = Stop,
            end = End,
            END = End
        }
        public enum SendType
        {
            /// <summary>
            /// 登录验证
            /// </summary>
            Login = 1,
            /// <summary>
            /// 注册验证
            /// </summary>
            Register = 2,
            /// <summary>
            /// 忘记密码
            /// </summary>
            ForgetPwd = 3,
            /// <summary>
            /// 修改密码
            /// </summary>
            ChangePwd = 4,
            /// <summary>
            /// 修改电话
            /// </summary>
            ChangeTel = 5,
            /// <summary>
            /// 其他
            /// </summary>
            Other = 6,
            /// <summary>
            /// 修改支付密码
            /// </summary>
            ChangePayPwd = 7,
            /// <summary>
            /// 司机邀请注册
            /// </summary>
            InviteUsedWorker = 8,
            LoginCode = Login,
            ShopLogin = Login,
            WaiterLogin = Login,
            手机验证码 = Login,
            Reg = Register,
            Regitser = Register,
            ShopRegitser = Register,
            WaiterRegitser = Register
        }
        /// <summary>
        /// None is 3, not 0, so an unset value does not read as None.
        /// </summary>
        public enum SexType
        {
            /// <summary>
            /// 男
            /// </summary>
            Boy = 1,
            /// <summary>
            /// 女
            /// </summary>
            Girl = 2,
            /// <summary>
            /// 不填
            /// </summary>
            None = 3
        }

        /// <summary>
        /// 司机工作状态
        /// </summary>
        public enum UserAddOrderRunStatus
        {
            /// <summary>
            /// 司机有正在处理的订单
            /// </summary>
            HasWorkingOrder = 1,

            /// <summary>
            /// 司机正在抢单
            /// </summary>
            WattingSnapOrder = 2,

            /// <summary>
            /// 司机正在提前接单
            /// </summary>
            WattingPreOrder = 3
        }

        /// <summary>
        /// 用户类型
        /// </summary>
        public enum UserType
        {
            /// <summary>
            /// 货主
            /// </summary>
            Shipper = 1,
            /// <summary>
            /// 司机
            /// </summary>
            Driver = 2,
            /// <summary>
            /// 司机师傅
            /// </summary>
            Worker = 3,
            货主 = Shipper,
            customer = Shipper,
            Client = Shipper,
            ShipperCharge = Shipper,
            司机 = Driver,
            DRIVER = Driver,
            工人 = Worker,
            worker = Worker,
            /// <summary>
            /// 装卸工
            /// </summary>
            Stevedore = 4
        }
        /// <summary>
        /// Values start at 0, so the default strategy is DistanceFirst.
        /// </summary>
        public enum orderDistanceStrategy
        {
            DistanceFirst = 0,
            TimeFirst=1,
            TruckFirst=2,
            /// <summary>
            /// 地图路线距离
            /// </summary>
            Map = DistanceFirst
        }

        /// <summary>
        /// 账户记录来源(AccountLog.giveby)
        /// </summary>
        public enum AccountGiveby
        {
            PLATFORMS = 1,
            SHIPPER = 2
        }

        /// <summary>
        /// 账户记录类型(AccountLog.type)
        /// </summary>
        public enum AccountType
        {
            SYSTEMENTRY = 1,
            WORKERJOBEXPORT = 3
        }

        /// <summary>
        /// 消息的订单类型参数
        /// </summary>
        public enum BidMessageType
        {
            SHIPPER = 1
        }

        /// <summary>
        /// 消息的订单状态参数
        /// </summary>
        public enum WorkerMessageType
        {
            SHIPPER = 0
        }

        /// <summary>
        /// 消息分类
        /// </summary>
        public enum MsgType
        {
            系统消息 = 1
        }

        /// <summary>
        /// 预约方式(Order.bookType)
        /// </summary>
        public enum BookTypies
        {
            Driving = 1,
            Book = 2
        }

        /// <summary>
        /// 登录端(LoginToken.userType)
        /// </summary>
        public enum Platform
        {
            APP = 1,
            ANDROID = 1,
            WORKERS = 3
        }

        /// <summary>
        /// 用户可接推送等级
        /// </summary>
        public enum UserLeavelCanAccepPushLeavel
        {
            AAAA = 1,
            BBBB = 2,
            CCCC = 3
        }

        /// <summary>
        /// 用户状态
        /// </summary>
        public enum UserStatus
        {
            Wait = 0,
            OK = 1
        }

        /// <summary>
        /// 师傅资料审核状态(baseInfoStatus)
        /// </summary>
        public enum WorkerInfo
        {
            ADOPT = 1,
            VALIDATE = 3
        }

        /// <summary>
        /// 账户记录类型(AccountLog.type)
        /// </summary>
        public enum AccountLogType
        {
            DriverRefer = 1
        }

        /// <summary>
        /// 账户记录类型(AccountLog.type)
        /// </summary>
        public enum AccountOpType
        {
            _02 = 2
        }

        /// <summary>
        /// 账户记录来源(AccountLog.giveby)
        /// </summary>
        public enum Giveby
        {
            Auto = 1
        }

        /// <summary>
        /// 账户记录来源(AccountLog.giveby)
        /// </summary>
        public enum AccountGiveBy
        {
            Self = 2
        }

        /// <summary>
        /// 账户记录来源(AccountLog.giveby)
        /// </summary>
        public enum GiveBy
        {
            Worker = 2
        }

        /// <summary>
        /// 账户记录类型(AccountLog.type) 3提现
        /// </summary>
        public enum AccountLogEnum
        {
            提现 = 3
        }

        /// <summary>
        /// 账户记录类型(AccountLog.type) 3提现
        /// </summary>
        public enum BalanceType
        {
            Withdraw = 3
        }

        /// <summary>
        /// 账户记录类型(AccountLog.type) 3提现
        /// </summary>
        public enum TAcctountType
        {
            ApplyCash = 3
        }

        /// <summary>
        /// 账户记录用户类型(AccountLog.userType)
        /// </summary>
        public enum AccountUserType
        {
            Driver = 2
        }

        /// <summary>
        /// 账户记录用户类型(AccountLog.userType)
        /// </summary>
        public enum AccountLogUserType
        {
            Worker = 3
        }

        /// <summary>
        /// 订单类型(Order.OrderTypes) 1搬家 2货运 3师傅
        /// </summary>
        public enum OrderType
        {
            壹平快送 = 1,
            壹平物流 = 2,
            壹起紧急 = 3
        }

        /// <summary>
        /// 订单类型(Order.OrderTypes) 1搬家 2货运 3师傅
        /// </summary>
        public enum OrderTypes
        {
            搬运工 = 3,
            WorkOrder = 3
        }

        /// <summary>
        /// 订单类型(Order.OrderTypes) 1搬家 2货运
        /// </summary>
        public enum CarUseType
        {
            moveHomeType = 1,
            orderType = 2
        }

        /// <summary>
        /// 车型(Order.carType)
        /// </summary>
        public enum CarTypes
        {
            Worker = 0
        }

        /// <summary>
        /// 下单用户类型(Order.orderUserType)
        /// </summary>
        public enum OrderUserType
        {
            Delphi = 1
        }

        /// <summary>
        /// 支付状态(Order.isPay)
        /// </summary>
        public enum PayTypes
        {
            None = 0
        }

        /// <summary>
        /// 支付方式 1微信 2支付宝 3余额 4对公
        /// </summary>
        public enum PayType
        {
            Balance = 3,
            余额支付 = 3,
            担保支付 = 5
        }

        /// <summary>
        /// 转账方式 1微信 2支付宝
        /// </summary>
        public enum WXPayType
        {
            WXXCX = 1,
            AlipayApp = 2
        }

        /// <summary>
        /// 货主充值记录类型(UserShipperChargeLog.type) 1充值
        /// </summary>
        public enum UserAccountType
        {
            订单扣费 = 2
        }

        /// <summary>
        /// 快抢订单查询类型
        /// </summary>
        public enum OrderTreasureStatusEnum
        {
            New = 0
        }

        /// <summary>
        /// 记录状态
        /// </summary>
        public enum ControType
        {
            Valid = 1
        }

        /// <summary>
        /// 司机服务费状态(serviceStatus)
        /// </summary>
        public enum DriverServiceStatus
        {
            NoNotice = 0
        }

        /// <summary>
        /// 邀请记录类型
        /// </summary>
        public enum InviteType
        {
            invadeDriverBonus = 1
        }

        /// <summary>
        /// 登录令牌的用户类型(LoginToken.userType)
        /// </summary>
        public enum LoginUserType
        {
            Driver = 2
        }

        /// <summary>
        /// 登录令牌的用户类型(LoginToken.userType) 4承运商师傅 5找活
        /// </summary>
        public enum MAppType
        {
            ShippingUser = 4,
            SeekingUser = 5
        }

        /// <summary>
        /// 公告类型(Noticetbl.type)
        /// </summary>
        public enum NoticeType
        {
            OpenVIP = 1
        }

        /// <summary>
        /// 报价类型
        /// </summary>
        public enum QuoteType
        {
            pickUp = 1
        }

        /// <summary>
        /// 车辆修改记录状态
        /// </summary>
        public enum VechileChangeStatus
        {
            Checking = 0,
            Passed = 1
        }

        /// <summary>
        /// 认证失败类型(auditFaildType)
        /// </summary>
        public enum VerifyErrorType
        {
            Of2 = 2,
            Of4 = 4
        }

        /// <summary>
        /// 资料认证状态(baseInfoStatus) 1认证通过 3审核中
        /// </summary>
        public enum VerifyType
        {
            Verify = 1,
            Verifying = 3
        }

        /// <summary>
        /// 资料认证状态(baseInfoStatus) 3审核中
        /// </summary>
        public enum ValidationResultEnum
        {
            PendingReview = 3
        }

        /// <summary>
        /// 报名状态(EmployApply.status)
        /// </summary>
        public enum EmployApplyStatus
        {
            双方取消报名 = -3,
            已支付报名保证金 = 1,
            选择该报名工人 = 4
        }

        /// <summary>
        /// 消息的订单类型参数
        /// </summary>
        public enum MsgCode
        {
            订单状态通知 = 1,
            支付成功提醒 = 2
        }

        /// <summary>
        /// 第三方登录方式 1微信 2支付宝 3苹果
        /// </summary>
        public enum GarletixLoginMethod
        {
            Wx = 1,
            AliPay = 2
        }

        /// <summary>
        /// 第三方登录方式 1微信 2支付宝 3苹果
        /// </summary>
        public enum LoginThirdPartyType
        {
            AliPay = 2
        }

        /// <summary>
        /// 性别 1男 2女
        /// </summary>
        public enum Sex
        {
            Male = 1,
            Female = 2
        }

        /// <summary>
        /// 用户等级(userLevel)
        /// </summary>
        public enum UserLevel
        {
            UserPartner = 1
        }

        /// <summary>
        /// 提现审核状态 1待审核 2同意 3拒绝
        /// </summary>
        public enum TAWCApplyStatus
        {
            Applying = 1,
            Agree = 2,
            Disgree = 3
        }

        /// <summary>
        /// 提现处理状态 1未转账 2已转账 3转账失败
        /// </summary>
        public enum TAWCDealStatus
        {
            NoDeal = 1,
            DealSuccess = 2,
            DealFail = 3,
            RefuseWC = 4
        }

        /// <summary>
        /// 提现审核状态 2同意 3拒绝
        /// </summary>
        public enum ApplyStatusEnum
        {
            审核通过 = 2,
            拒绝 = 3
        }

        /// <summary>
        /// 提现处理状态 2已转账 3转账失败
        /// </summary>
        public enum DealStatusEnum
        {
            已处理 = 2,
            转账失败 = 3,
            账户不存在 = 3
        }

        /// <summary>
        /// 提现审核/处理状态 审核2同意3拒绝 处理2已转账3转账失败
        /// </summary>
        public enum SendApplyProcess
        {
            Agree = 2,
            Fail = 3,
            Finish = 2,
            FinishFail = 3
        }

        /// <summary>
        /// 是否可提现(isCanWithdraw)
        /// </summary>
        public enum IsCanWithdraw
        {
            NotExcute = 0
        }

        /// <summary>
        /// 经停地记录类型
        /// </summary>
        public enum pathwayType
        {
            离开 = 2
        }
    }
}

namespace Garletix.Common
{
    public class DTEnums
    {
        public enum AccountGiveEnum
        {
            All = 0,  //全部
            AddOrder = 1, //发布订单
            Recharge = 2, //充值
            Refund = 3, //订单退款
            OffInCome = 4, //线下交易收入
            WidthDraw = 5, //提现
            Brokerage = 6, //佣金
            OnInCome = 8, //线上交易收益
            /// <summary>
            /// Values are explicit and not in declaration order: Bar is 7 and OnInCome is 8, so
            /// match on the number, not the position.
            /// </summary>
            Bar = 7,//违规扣款
            Cash = 9, //交易金额
        }
        public enum ActionEnum
        {
            All = 0,
            Show = 1,
            View = 2,
            Add = 3,
            Edit = 4,
            Delete = 5,
            Audit = 6,
            Reply = 7,
            Confirm = 8,
            Cancel = 9,
            Invalid = 10,
            Build = 11,
            Instal = 12,
            UnLoad = 13,
            Login = 14,
            Back = 15,
            Restore = 16,
            Replace = 17,
            Copy = 18,
            Work = 19,   //上下工日志
            IsCanGetVoice=20,
            Car = 21,      //只看一种车型
            SFCar = 22,    //只看一种车型的订单
            B_S = 23,      //微商用户
            OrderEdit = 24,   //修改订单
            GetAudioList = 25,   //查看通话录音
            Modify = 26,
            Update = 27,
            edit = 28,
            update = 29,
            查看 = 30
        }
        public enum CodeEnum
        {
            /// <summary>
            /// Register and Password take the implicit values 1 and 2, so inserting a member above
            /// them renumbers them.
            /// </summary>
            RegVerify = 0,
            Register,
            Password,
        }
        public enum NavigationEnum
        {
            System = 0,
            Users,
            WebSite
        }
        public enum OrderEnum
        {
            Unfinish = 0,
            Finish = 1,
            Doing = 2
        }

        public enum OrderStatusEnum
        {
            /// <summary>
            /// Fail is -1, below Init, so a check such as status &gt;= Init leaves it out.
            /// </summary>
            Fail = -1,  //揽单超时
            Init = 0,  //待揽单
            Bid = 1,   //已揽单
            Receive = 2,  //已接单
            Delivery = 3,  //已取货
            Arrive = 4, //已到达
            Shipping = 5,//已启运
            End = 6,   //已完成
            ShipperCancel = 7, //货主取消订单
            DriverCancel = 8,  //司机取消订单
        }

        /// <summary>
        /// 订单任务状态
        /// </summary>
        public enum TargetStatusEnum
        {
            /// <summary>
            /// 未执行
            /// </summary>
            NoStar = 0,
            /// <summary>
            /// 执行中
            /// </summary>
            Star = 1,
            /// <summary>
            /// 跳过
            /// </summary>
            Step = 2,
            /// <summary>
            /// 执行完成
            /// </summary>
            End = 3
        }
       

        public enum UserGroupEnum
        {
            Person = 0,
            Company = 1
        }


        public enum UserLockEnum
        {
            NoLock = 0,
            Lock = 1
        }
        public enum UserTypeEnum
        {
            Shipper = 1,
            Driver = 2,
            Sale = 4,
            /// <summary>
            /// Worker is 3 and Sale is 4, despite the order they are listed in.
            /// </summary>
            Worker = 3,
            SHIPPER = Shipper,
            User = Shipper,
            用户 = Shipper,
            司机 = Driver,
            WORKER = Worker,
            工人 = Worker,
            Enterprise = 5,
            LogisticsCompany = 6,
            Partner = 7,
            PlatformUser = 8
        }

        /// <summary>
        /// 账户记录类型
        /// </summary>
        public enum AccountLogType
        {
            PromoteIn = 1,
            Withdrawals = 3
        }

        /// <summary>
        /// 账户记录类型 3提现
        /// </summary>
        public enum AccountLogTypeEnum
        {
            Withdraw = 3
        }

        /// <summary>
        /// 账户记录类型 3提现
        /// </summary>
        public enum AccountType
        {
            Withdraw = 3
        }

        /// <summary>
        /// 账户记录来源(giveby) 1收入 2自己
        /// </summary>
        public enum GiveByType
        {
            Income = 1
        }

        /// <summary>
        /// 账户记录来源(giveby) 2自己
        /// </summary>
        public enum GiveType
        {
            Withdraw = 2
        }

        /// <summary>
        /// 账户记录用户类型
        /// </summary>
        public enum UserType
        {
            Endorser = 9
        }

        /// <summary>
        /// 账户记录用户类型
        /// </summary>
        public enum WalletSetupTypeEnum
        {
            PartnerInviter = 10,
            CoperativeInviter = 11
        }

        /// <summary>
        /// 提现账户的用户类型(UserBank.userType)
        /// </summary>
        public enum BankType
        {
            AliPay = 1,
            WeixinPay = 2
        }

        /// <summary>
        /// 保证金状态 0待缴纳 1已缴纳 2缴纳失败 3申请提取中
        /// </summary>
        public enum BondPayStatus
        {
            NoPay = 0,
            PayFinish = 1,
            ApplyForOut = 3
        }

        /// <summary>
        /// 保证金支付方式
        /// </summary>
        public enum BondPayType
        {
            NUll = 0
        }

        /// <summary>
        /// 保证金提取审核状态 1待审核 2同意 3拒绝
        /// </summary>
        public enum BondWithdrawStatus
        {
            Waiting = 1,
            Agree = 2,
            Refuse = 3
        }

        /// <summary>
        /// 保证金提取处理状态 1未转账 2已转账
        /// </summary>
        public enum BondDealStatus
        {
            Waiting = 1,
            Finish = 2
        }

        /// <summary>
        /// 提现处理状态 1未转账 2已转账 3转账失败
        /// </summary>
        public enum TradRecordDealStatus
        {
            NotApply = 1,
            Finish = 2,
            TransferError = 3
        }

        /// <summary>
        /// 交易记录状态
        /// </summary>
        public enum TradRecordStatus
        {
            Normal = 1
        }

        /// <summary>
        /// 提现审核状态 1待审核 2同意
        /// </summary>
        public enum PartnerApplyStatus
        {
            Wait = 1,
            Success = 2
        }

        /// <summary>
        /// 提现处理状态 1未转账 2已转账 3转账失败
        /// </summary>
        public enum PartnerDealStatus
        {
            Wait = 1,
            Success = 2,
            Fail = 3
        }

        /// <summary>
        /// 提现处理状态 2已转账
        /// </summary>
        public enum DealStatus
        {
            Success = 2
        }

        /// <summary>
        /// 订单取消状态 0未取消
        /// </summary>
        public enum CancelStatusEnum
        {
            DEFAULT = 0,
            WeiWan = 1,
            YinWan = 2,
            YiWan = 3
        }

        /// <summary>
        /// 订单类型(Order.OrderTypes) 1搬家 2货运 3师傅
        /// </summary>
        public enum OrderTypeEnum
        {
            LocalCommon = 1,
            CityTwoCommon = 2,
            Convey = 3
        }

        /// <summary>
        /// 隐私号绑定状态
        /// </summary>
        public enum OrderPrivacySettingStatus
        {
            初始状态 = 0,
            失效 = 1
        }
    }
}

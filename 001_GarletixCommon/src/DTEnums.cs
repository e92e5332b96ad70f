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
            Worker = 3
        }
    }
}

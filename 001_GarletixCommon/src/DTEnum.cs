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
            Order = 2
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
            XiangHuo = 3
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
            SystemPlus = 11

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
            W = 4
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
            AppAndPhone = 3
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
            End = 3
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
            InviteUsedWorker = 8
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
            Worker = 3
        }
        /// <summary>
        /// Values start at 0, so the default strategy is DistanceFirst.
        /// </summary>
        public enum orderDistanceStrategy
        {
            DistanceFirst = 0,
            TimeFirst=1,
            TruckFirst=2
        }
    }
}

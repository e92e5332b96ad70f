using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 用户表（type 为用户类型）
    /// </summary>
    [TableName("Usertbl")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Usertbl
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 用户类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 姓名/昵称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string pwd { get; set; }

        /// <summary>
        /// 支付密码
        /// </summary>
        public string payPwd { get; set; }

        /// <summary>
        /// 提现密码
        /// </summary>
        public string withdrawPwd { get; set; }

        /// <summary>
        /// 密码盐
        /// </summary>
        public string salt { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int sex { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? birthDay { get; set; }

        /// <summary>
        /// 账号状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 锁定账户
        /// </summary>
        public bool isLock { get; set; }

        /// <summary>
        /// 限制登录
        /// </summary>
        public bool isBlock { get; set; }

        /// <summary>
        /// 是否会员
        /// </summary>
        public bool isVIPUser { get; set; }

        /// <summary>
        /// 所在区域
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 定位城市
        /// </summary>
        public string locatecity { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public decimal lng { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        public decimal lat { get; set; }

        /// <summary>
        /// 设备号
        /// </summary>
        public string mobileId { get; set; }

        /// <summary>
        /// 小程序 openid
        /// </summary>
        public string miniOpenid { get; set; }

        /// <summary>
        /// 微信第三方登录
        /// </summary>
        public Guid? openid_wx { get; set; }

        /// <summary>
        /// 支付宝第三方登录
        /// </summary>
        public Guid? openid_zfb { get; set; }

        /// <summary>
        /// 苹果第三方登录
        /// </summary>
        public string openid_apple { get; set; }

        /// <summary>
        /// 注册渠道
        /// </summary>
        public string channel { get; set; }

        /// <summary>
        /// 渠道位置
        /// </summary>
        public string channelPos { get; set; }

        /// <summary>
        /// 渠道类型
        /// </summary>
        public string channelType { get; set; }

        /// <summary>
        /// 来源标识（渠道_渠道号）
        /// </summary>
        public string SourceID { get; set; }

        /// <summary>
        /// 上级账号
        /// </summary>
        public Guid? parentId { get; set; }

        /// <summary>
        /// 邀请人
        /// </summary>
        public Guid? parentUid { get; set; }

        /// <summary>
        /// 一级上级
        /// </summary>
        public Guid? firstParent { get; set; }

        /// <summary>
        /// 分享人
        /// </summary>
        public Guid? shareid { get; set; }

        /// <summary>
        /// 下级人数
        /// </summary>
        public int childUserCount { get; set; }

        /// <summary>
        /// 可联系次数
        /// </summary>
        public int contactCount { get; set; }

        /// <summary>
        /// 发单次数
        /// </summary>
        public int addOrderCount { get; set; }

        /// <summary>
        /// 订单数
        /// </summary>
        public int ordercount { get; set; }

        /// <summary>
        /// 五星评价数
        /// </summary>
        public int fiveStarNum { get; set; }

        /// <summary>
        /// 完成率
        /// </summary>
        public decimal completeRate { get; set; }

        /// <summary>
        /// 基本资料审核状态
        /// </summary>
        public int baseInfoStatus { get; set; }

        /// <summary>
        /// 基本资料审核说明
        /// </summary>
        public string baseInfoStatusMsg { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string idCard { get; set; }

        /// <summary>
        /// 身份证正面
        /// </summary>
        public string imgIdCard1 { get; set; }

        /// <summary>
        /// 身份证反面
        /// </summary>
        public string imgIdCard2 { get; set; }

        /// <summary>
        /// 职业照片
        /// </summary>
        public string imgJob2 { get; set; }

        /// <summary>
        /// 公司编号
        /// </summary>
        public string companyno { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string contactname { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string carNo { get; set; }

        /// <summary>
        /// 车型
        /// </summary>
        public int cartype { get; set; }

        /// <summary>
        /// 开户行
        /// </summary>
        public string bankName { get; set; }

        /// <summary>
        /// 银行卡号
        /// </summary>
        public string bankNo { get; set; }

        /// <summary>
        /// 唯一编码
        /// </summary>
        public string uniqCode { get; set; }

        /// <summary>
        /// 工作状态
        /// </summary>
        public int workStatus { get; set; }

        /// <summary>
        /// 工种编号
        /// </summary>
        public int workerType { get; set; }

        /// <summary>
        /// 职人来源
        /// </summary>
        public string workerSource { get; set; }

        /// <summary>
        /// 技能
        /// </summary>
        public string skillStr { get; set; }

        /// <summary>
        /// 常用技能
        /// </summary>
        public string usedskills { get; set; }

        /// <summary>
        /// 接单类型
        /// </summary>
        public int acceptOrderType { get; set; }

        /// <summary>
        /// 培训状态
        /// </summary>
        public int trainStatus { get; set; }

        /// <summary>
        /// 是否需要验证
        /// </summary>
        public int isValidate { get; set; }

        /// <summary>
        /// 验证状态
        /// </summary>
        public int validateStatus { get; set; }

        /// <summary>
        /// 保证金状态
        /// </summary>
        public int bondStatus { get; set; }

        /// <summary>
        /// 保证金状态说明
        /// </summary>
        public string bondStatusMsg { get; set; }

        /// <summary>
        /// 保证金交易号
        /// </summary>
        public string bondTradeNo { get; set; }

        /// <summary>
        /// 保证金支付方式
        /// </summary>
        public int bondPayType { get; set; }

        /// <summary>
        /// 现结状态
        /// </summary>
        public int SettledStatus { get; set; }

        /// <summary>
        /// 现结状态说明
        /// </summary>
        public string SettledStatusMsg { get; set; }

        /// <summary>
        /// 现结交易号
        /// </summary>
        public string SettledTradeNo { get; set; }

        /// <summary>
        /// 现结支付方式
        /// </summary>
        public int SettledPayType { get; set; }

        /// <summary>
        /// 账户总余额
        /// </summary>
        public decimal totalBalance { get; set; }

        /// <summary>
        /// 在线余额
        /// </summary>
        public decimal onBalance { get; set; }

        /// <summary>
        /// 累计总额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 累计在线金额
        /// </summary>
        public decimal onAmount { get; set; }

        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 最后在线时间
        /// </summary>
        public DateTime? HeartWorkTime { get; set; }

        /// <summary>
        /// 学习时间
        /// </summary>
        public DateTime? schoolTime { get; set; }
    }
}

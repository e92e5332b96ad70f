using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Mover account row; status is only set to passed after base info, bond and training checks,
    /// each with its own message field on failure.
    /// </summary>
    [TableName("Stevedore")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Stevedore
    {
        /// <summary>
        /// 搬运师ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 搬运师姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 代驾师电话
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string pwd { get; set; }

        /// <summary>
        /// 盐
        /// </summary>
        public string salt { get; set; }

        /// <summary>
        /// 头像(废弃)
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        /// 代驾师注册地区编码
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 搬运师注册地区编码
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 性别:1.女;2.男
        /// </summary>
        public int sex { get; set; }

        /// <summary>
        /// 认证通过状态:0未通过;1已通过
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 基础信息认证通过状态:0未通过;1已通过
        /// </summary>
        public int baseInfoStatus { get; set; }

        /// <summary>
        /// 保证金缴纳状态:0未缴纳;1已缴纳
        /// </summary>
        public int bondStatus { get; set; }

        /// <summary>
        /// 培训状态:0未通过;1已通过
        /// </summary>
        public int trainStatus { get; set; }

        /// <summary>
        /// 基础信息认证消息提示
        /// </summary>
        public string baseInfoStatusMsg { get; set; }

        /// <summary>
        /// 保证金缴纳状态消息提示
        /// </summary>
        public string bondStatusMsg { get; set; }

        /// <summary>
        /// 培训状态消息提示
        /// </summary>
        public string trainStatusMsg { get; set; }

        /// <summary>
        /// 认证不通过消息提示
        /// </summary>
        public string statusMsg { get; set; }

        /// <summary>
        /// 保证金交易号
        /// </summary>
        public string bondTradeNo { get; set; }

        /// <summary>
        /// 保证金支付方式:1.微信支付;2支付宝支付;3.线下支付
        /// </summary>
        public int bondPayType { get; set; }

        /// <summary>
        /// 搬运师类型:1搬运师;2小搬师
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 身份证号码
        /// </summary>
        public string idCard { get; set; }

        /// <summary>
        /// 身份证图
        /// </summary>
        public string ImgIdCard { get; set; }

        /// <summary>
        /// 手持身份证图
        /// </summary>
        public string ImgIdCardInHand { get; set; }

        /// <summary>
        /// 健康证图
        /// </summary>
        public string ImgHealthCard { get; set; }

        /// <summary>
        /// 设备唯一标识码
        /// </summary>
        public string mobileId { get; set; }

        /// <summary>
        /// 是否锁定:0.不锁定;1.锁定
        /// </summary>
        public bool isLock { get; set; }

        /// <summary>
        /// 账户总余额
        /// </summary>
        public decimal totalBalance { get; set; }

        /// <summary>
        /// 在线账户总余额
        /// </summary>
        public decimal onBalance { get; set; }

        /// <summary>
        /// 离线账户总余额
        /// </summary>
        public decimal offBalance { get; set; }

        /// <summary>
        /// 账户总额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 在线账户总额
        /// </summary>
        public decimal onAmount { get; set; }

        /// <summary>
        /// 离线账户总额
        /// </summary>
        public decimal offAmount { get; set; }

        /// <summary>
        /// 账户创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 账户修改时间
        /// </summary>
        public DateTime? updateTime { get; set; }

    }
}

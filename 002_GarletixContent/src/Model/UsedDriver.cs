using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 用户的常用司机
    /// </summary>
    [TableName("UsedDriver")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UsedDriver
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 所属用户
        /// </summary>
        public Guid shipperId { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }

        /// <summary>
        /// 完成订单数
        /// </summary>
        public int finishCount { get; set; }

        /// <summary>
        /// 五星好评率
        /// </summary>
        public decimal fiveStarRate { get; set; }

        /// <summary>
        /// 是否会员
        /// </summary>
        public bool isVIPUser { get; set; }

        /// <summary>
        /// 资料审核状态
        /// </summary>
        public int baseInfoStatus { get; set; }

        /// <summary>
        /// 工种编号
        /// </summary>
        public int workerType { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public decimal lng { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        public decimal lat { get; set; }

        /// <summary>
        /// 订单数
        /// </summary>
        public int ordercount { get; set; }

        /// <summary>
        /// 来源标识
        /// </summary>
        public string sourceid { get; set; }

        /// <summary>
        /// 分享人
        /// </summary>
        public Guid? shareid { get; set; }

        /// <summary>
        /// 一级上级
        /// </summary>
        public Guid? firstParent { get; set; }

        /// <summary>
        /// 常用技能
        /// </summary>
        public string usedskills { get; set; }

        /// <summary>
        /// 唯一编码
        /// </summary>
        public string uniqCode { get; set; }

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
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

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

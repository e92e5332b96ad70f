using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 司机岗位认证表
    /// </summary>
    [Serializable]
    [TableName("UserDriverJobCheck")]
    [PrimaryKey("Id")]
    public class UserDriverJobCheck
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid userid { get; set; }

        /// <summary>
        /// 岗位类型ID
        /// </summary>
        public Guid workerTypeId { get; set; }

        /// <summary>
        /// 认证状态（0、未审核;1.审核通过;2、审核不通过）
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 验证信息
        /// </summary>
        public string statusMsg { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }


        /// <summary>
        /// 图片地址
        /// </summary>
        public string imgCard1 { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string imgCard2 { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string imgCard3 { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string imgCard4 { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 抢单起步价格
        /// </summary>
        public float price { get; set; }

        /// <summary>
        /// 车型代码
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 车型名称
        /// </summary>
        public string carName { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string unitName { get; set; }

        /// <summary>
        /// 荷载范围
        /// </summary>
        public string capatity { get; set; }

        /// <summary>
        /// 车牌号码
        /// </summary>
        public string carNo { get; set; }

        /// <summary>
        /// 评分
        /// </summary>
        public string star { get; set; }

        /// <summary>
        ///抢单次数
        /// </summary>
        public int snapcount { get; set; }

        /// <summary>
        /// 姓名（废弃字段）
        /// </summary>
        public string workerName { get; set; }

        /// <summary>
        /// 地区代码（废弃字段）
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public decimal lng { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        public decimal lat { get; set; }

        /// <summary>
        /// 是否VIP用户（废弃字段）
        /// </summary>
        public bool isVipUser { get; set; }

        /// <summary>
        /// 到期时间（废弃字段）
        /// </summary>
        public DateTime endtime { get; set; }

        /// <summary>
        /// 赠送次数（废弃字段）
        /// </summary>
        public int freeSnapCount { get; set; }

        /// <summary>
        /// 是否VIP用户（废弃字段）
        /// </summary>
        public bool isVipUser2 { get; set; }

        /// <summary>
        /// 到期时间（废弃字段）
        /// </summary>
        public DateTime endtime2 { get; set; }

        /// <summary>
        /// 赠送次数（废弃字段）
        /// </summary>
        public int freeSnapCount2 { get; set; }
    }
}

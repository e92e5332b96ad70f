using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Sellable VIP package; amount is the list price, discountAmount the offer price, and
    /// serviceDay sets how long it lasts.
    /// </summary>
    [TableName("UserVIPGroupSetting")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserVIPGroupSetting
    {
        /// <summary>
        /// Primary key of the package.
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 服务组合名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 对应数据项ID
        /// 
        /// UniqCodeDic.Id
        /// </summary>
        public Guid? uniqCodeId { get; set; }

        /// <summary>
        /// 状态:1.正常;2.暂停使用
        /// </summary>
        public int status { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 需要支付的金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 优惠价
        /// </summary>
        public decimal discountAmount { get; set; }


        /// <summary>
        /// 会员服务天数
        /// </summary>
        public int serviceDay { get; set; }
        /// <summary>
        /// 是否优选
        /// </summary>
        public int recommendType { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string introPic { get; set; }

        /// <summary>
        /// 特权详情（说明价值）
        /// </summary>
        public string packageDetail { get; set; }

        /// <summary>
        /// 是否展示全部特权：0不展示，1展示
        /// </summary>
        public int isShowPackageDetail { get; set; }
        /// <summary>
        /// 1.心悦会员;2城市会员
        /// </summary>
        public int orderTypes { get; set; }
        /// <summary>
        /// Not mapped to a column; filled by code only for display or filtering.
        /// </summary>
        [Ignore]
        public string CarTypeId { get; set; }
    }
}

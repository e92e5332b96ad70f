using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Coupon definition. Several fields give 0 or an empty value a special meaning, so check each
    /// field's comment before treating zero as a plain number.
    /// </summary>
    [Serializable]
    [TableNameAttribute("Discount")]
    [PrimaryKeyAttribute("Id")]
    public class Discount
    {
        public Guid id { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string describe { get; set; }

        /// <summary>
        /// 优惠类型(0-未知,1-普通优惠卷,仅司机可用 2-拉新红包)
        /// </summary>
        public Int32 getType { get; set; }

        /// <summary>
        /// 优惠金额 或 优惠比例(仅使用于拉新红包)
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 使用本券的最小订单金额(单位:元)，为0表示无限制
        /// </summary>
        public decimal minAmount { get; set; }

        public bool enabled { get; set; }

        /// <summary>
        /// 所属区域编码，为null或空表示全国，为“aaa,bbb”表示指定城市可用,为“aaa-bbb”表示该特定城市不可用
        /// </summary>
        public string areas { get; set; }

        /// <summary>
        /// 此优惠卷可以领取的总次数，0代表无数次 1代表仅领取1次
        /// </summary>
        public int maxGet { get; set; }

        /// <summary>
        /// 优惠总数量
        /// </summary>
        public int totalCount { get; set; }

        /// <summary>
        /// 等级数量(针对等级的金额) 等于0 不分等级 大于0 则分等级;前台端取到的list要根据levelCount取指定list的length
        /// </summary>
        public int levelCount { get; set; }


        /// <summary>
        /// 已领取数量
        /// </summary>
        public int getCount { get; set; }

        /// <summary>
        /// 领取后使用的有效期限：（仅使用于拉新红包）
        /// 14//15  0-永久
        /// </summary>
        public int timeOutDay { get; set; }

        public DateTime createTime { get; set; }

        /// <summary>
        /// 编号(指代优惠卷唯一编号如2001),不代表真实优惠卷编码,建议在列表时会按此编号从小到大排列
        /// </summary>
        public int no { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string picture { get; set; }

        /// <summary>
        /// 是否针对首单免费
        /// </summary>
        public bool isGroup { get; set; }

        /// <summary>
        /// These four IgnoreAttribute properties are excluded from the table mapping, so a caller
        /// must set them again each time a Discount is loaded.
        /// </summary>
        [IgnoreAttribute]
        /// <summary>
        /// 渠道名称
        /// </summary>
        public string channelName { get; set; }


        [IgnoreAttribute]
        /// <summary>
        /// 可用车型
        /// </summary>
        public string allowUseCarTypeName { get; set; }


        /// <summary>
        /// Held in memory only, separate from the stored amount column.
        /// </summary>
        [IgnoreAttribute]
        /// <summary>
        /// 优惠金额或比例
        /// </summary>
        public decimal discountValue { get; set; }


        [IgnoreAttribute]
        /// <summary>
        /// 最大优惠金额
        /// </summary>
        public decimal maxDiscountAmountValue { get; set; }



        /// <summary>
        /// 优惠券订单类型 搬家 货运 代驾
        /// </summary>
        public Int32 orderTypes { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }


    }
}

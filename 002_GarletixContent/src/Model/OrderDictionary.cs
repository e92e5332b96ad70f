using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单字典数据
    /// </summary>
    [TableName("OrderDictionary")]
    [Serializable]
    [PrimaryKey("Id")]
    public class OrderDictionary
    {
        /// <summary>
        /// 订单字典数据ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 对应数据项ID
        /// ProjectUniqList.Id
        /// AreaCode.Id
        /// UserLeavel.Id
        /// </summary>
        public Guid uniqId { get; set; }

        /// <summary>
        /// 返回给前台的value值
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// 标识
        /// 1.发布城市
        /// 2.代价师等级
        /// 3.用户注册城市
        /// 4.订单类型
        /// 5.代驾车型
        /// 6.订单评论标签
        /// 7.发布渠道
        /// 8.用户反馈类型
        /// 
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 前端显示排序  越小越前面显示
        /// </summary>
        public int sortId { get; set; }

        /// <summary>
        /// 设置的开启城市  只有订单标签量需求使用
        /// </summary>
        public string areas { get; set; }

        /// <summary>
        /// 高速 ,省际 ,省府  只作为订单标签量的需求  不是订单标签量的需求不做任何校验
        /// </summary>
        public string flag { get; set; }

        /// <summary>
        /// 状态  0 未发布   1 已发布
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 对应评价星数,反馈对应星数  主要用于奖项设置BUG见13044
        /// 客户反馈对应星数或者订单点评对应星数
        /// </summary>
        public int star { get; set; }

        /// <summary>
        /// 理赔走的订单的时候使用 其他1或2类型不存在 
        /// </summary>
        public decimal correspSouce { get; set; }

        /// <summary>
        /// 1:客户评价标签，2：代驾师评价标签，3：陪驾师评价标签
        /// </summary>
        public int userType { get; set; }

        /// <summary>
        /// 0：指定升级原因；1：优选代驾师；2：优选陪驾师
        /// </summary>
        public int reasonType { get; set; }
    }
}

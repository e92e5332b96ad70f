using System;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 客服中心问题表
    /// </summary>
    [Serializable, Repository.TableName("CustomerCenterQuestion"), Repository.PrimaryKey("Id")]
    public class CustomerCenterQuestion
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 问题类型(0其它、1投诉或意见、2账户与服务费、3接单或抢单、4下单或发单、5行程、6订单撤回、7重大问题)
        /// </summary>
        public int questionType { get; set; }

        /// <summary>
        /// 客服接收类型(0未知、1客服QQ、2语音电话)
        /// </summary>
        public string reciveType { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string describe { get; set; }

        /// <summary>
        /// 回答
        /// </summary>
        public string answer { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? updateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}

using System;
using Garletix.Repository;
using Garletix.Repository.SnowFlakeSizeConfig;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 客服中心问题记录表
    /// </summary>
    [Serializable, TableName("CustomerCenterQuestionRecord"), PrimaryKey("Id")]
    public class CustomerCenterQuestionRecord
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 客服中心问题ID
        /// </summary>
        public Guid customerCenterQuestionId { get; set; }

        /// <summary>
        /// 客户反馈内容
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 客服接收类型(0未知、1客服QQ、2语音电话)
        /// </summary>
        public int reciveType { get; set; }

        /// <summary>
        /// 是否已答复
        /// </summary>
        public bool status { get; set; }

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
        /// <summary>
        /// Used together with reason, which is filled when a record is found invalid.
        /// </summary>
        public bool isUse { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string operateUser { get; set; }
        /// <summary>
        /// 验证无效原因
        /// </summary>
        public string reason { get; set; }
    }
}

using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
    /// <summary>
    /// One training invitation sent to a driver. status tracks whether the push succeeded, and
    /// errorType and errorMessage describe a failure.
    /// </summary>
    [Serializable, TableName("DriverInviteRecord"), PrimaryKey("Id")]
    public class DriverInviteRecord
    {

        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 培训日期
        /// </summary>
        public DateTime trainTime { get; set; }

        /// <summary>
        /// 培训区域
        /// </summary>
        public int trainArea { get; set; }

        /// <summary>
        /// 临时消息状态
        /// </summary>
        public int trainTempMessageType { get; set; }

        /// <summary>
        /// 临时消息内容
        /// </summary>
        public string trainTempMessageContent { get; set; }

        /// <summary>
        /// 状态(0未发送，1发送成功，2发送失败)
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 错误类型
        /// </summary>
        public int errorType { get; set; }

        /// <summary>
        /// 个推错误信息
        /// </summary>
        public string errorMessage { get; set; }

        /// <summary>
        /// 生成时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 邀约人
        /// </summary>
        public string invateUser { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }
    }
}

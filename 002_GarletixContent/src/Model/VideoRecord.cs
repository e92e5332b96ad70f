using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 视频录制记录表
    /// </summary>
    [Serializable]
    [TableName("VideoRecord")]
    [PrimaryKey("Id")]
    public class VideoRecord
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// 用户类型
        /// </summary>
        public int UserType { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid BusinessId { get; set; }


        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        ///订单ID
        /// </summary>
        public Guid PidId { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public int Status { get; set; }
    }
}

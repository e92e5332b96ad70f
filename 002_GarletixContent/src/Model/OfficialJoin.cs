using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 活动参与表
    /// </summary>
    [Serializable]
    [TableName("OfficialJoin")]
    [PrimaryKey("Id")]
    public class OfficialJoin
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 官方活动ID
        /// </summary>
        public Guid OfficialId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 用户类型（0、用户端;1.司机端)
        /// </summary>
        public int userType { get; set; }

        /// <summary>
        /// 参与状态（0、报名成功;1.活动取消;2、活动完成）
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }
    }
}

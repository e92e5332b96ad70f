using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 阅读记录表
    /// </summary>
    [Serializable]
    [TableName("DriverSchoolSettingRead")]
    [PrimaryKey("Id")]
    public class DriverSchoolSettingRead
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 文章ID
        /// </summary>
        public Guid StudyId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 阅读计数
        /// </summary>
        public int StudyCount { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime createTime { get; set; }


        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 用户对职人动态的举报
    /// </summary>
    [TableName("WorkerReport")]
    [Serializable]
    [PrimaryKey("Id")]
    public class WorkerReport
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 动态ID
        /// </summary>
        public Guid dynamicId { get; set; }

        /// <summary>
        /// 举报人
        /// </summary>
        public Guid userId { get; set; }

        /// <summary>
        /// 被举报职人
        /// </summary>
        public Guid workerId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 举报内容
        /// </summary>
        public string contents { get; set; }

        /// <summary>
        /// 分类
        /// </summary>
        public int category { get; set; }

        /// <summary>
        /// 显示位置
        /// </summary>
        public int location { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int sortId { get; set; }

        /// <summary>
        /// 城市ID
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 处理状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
    }
}

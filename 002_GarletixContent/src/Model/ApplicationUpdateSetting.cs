using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Stores one row of the ApplicationUpdateSetting table. The rows carry the version code,
    /// target platform and download path for a client release.
    /// </summary>
    [Serializable, TableName("ApplicationUpdateSetting"), PrimaryKey("Id")]
    public class ApplicationUpdateSetting
    {
        /// <summary>
        /// id
        /// </summary>
		public Guid id { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
		public string title { get; set; }
        /// <summary>
        /// 副标题
        /// </summary>
		public string subtitle { get; set; }
        /// <summary>
        /// 应用描述
        /// </summary>
		public string appDesc { get; set; }
        /// <summary>
        /// 应用更新修改时间
        /// </summary>
		public DateTime? apUpdateTime { get; set; }
        /// <summary>
        /// 应用客户平台
        /// </summary>
		public string apUpdateTargetPlatform { get; set; }
        /// <summary>
        /// app最终版本号
        /// </summary>
		public string apUpdateCode { get; set; }
        /// <summary>
        /// 审核或留言
        /// </summary>
		public string applyNote { get; set; }
        /// <summary>
        /// 0为不更新，1为更新，2开始测试
        /// </summary>
		public int status { get; set; }
        /// <summary>
        /// 是否强制更新
        /// </summary>
		public bool isForceUpdate { get; set; }
        /// <summary>
        /// 应用程序地址
        /// </summary>
		public string appPath { get; set; }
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
		public string remorks { get; set; }
        /// <summary>
        /// 备用
        /// </summary>
		public string remorks2 { get; set; }
        /// <summary>
        /// Nullable like apUpdateTime, so a row may have no earlier scheduled time. Readers must
        /// handle null before comparing it with apUpdateTime.
        /// </summary>
        public DateTime? apPreUpdateTime { get; set; }

        /// <summary>
        /// The empty constructor leaves Guid id at Guid.Empty and createTime at DateTime.MinValue.
        /// Callers must set both before the row is saved.
        /// </summary>
        public ApplicationUpdateSetting()
        {
        }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 下载安装相关问题配置表
    /// </summary>
    [Serializable, TableName("DriverSchoolSetting"), PrimaryKey("Id")]
    public class DriverSchoolSetting
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public string picture { get; set; }
        /// <summary>
        /// 视频地址
        /// </summary>
        public string videourl { get; set; }

        /// <summary>
        /// 类别
        /// 数据字典： 0、视屏、1、目录、2、详情
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 排序ID
        /// </summary>
        public int sortId { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public int location { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 相关问题
        /// </summary>
        public string contents { get; set; }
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
    }
}

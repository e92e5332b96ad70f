using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 后台导航菜单
    /// </summary>
    [TableName("Navigation")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Navigation
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 上级ID
        /// </summary>
        public int parent_id { get; set; }

        /// <summary>
        /// 频道ID
        /// </summary>
        public int channel_id { get; set; }

        /// <summary>
        /// 导航类别
        /// </summary>
        public string nav_type { get; set; }

        /// <summary>
        /// 调用名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 副标题
        /// </summary>
        public string sub_title { get; set; }

        /// <summary>
        /// 图标地址
        /// </summary>
        public string icon_url { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string link_url { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int sort_id { get; set; }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        public int is_lock { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 权限资源
        /// </summary>
        public string action_type { get; set; }

        /// <summary>
        /// 系统默认
        /// </summary>
        public int is_sys { get; set; }
    }
}

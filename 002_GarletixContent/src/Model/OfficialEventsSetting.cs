using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableName("OfficialEventsSetting")]
    [PrimaryKey("Id")]
    public class OfficialEventsSetting
    {
        /// <summary>
        /// Holds a popup or banner event; type picks one link or a carousel, and location picks
        /// where it shows.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 0单链接，1轮播图
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 单链接地址
        /// </summary>
        public string link { get; set; }
        /// <summary>
        /// 单链接小程序第二个地址
        /// </summary>
        public string link2 { get; set; }
        /// <summary>
        /// 单链接图片,多个以“, |,”分割
        /// </summary>
        public string picture { get; set; }
        /// <summary>
        /// 单链接第二张图(用于小程序既有普通页面，也有第二个页面)
        /// </summary>
        public string picture2 { get; set; }
        /// <summary>
        /// 对应区域,多个以“,|,”分割
        /// </summary>
        public string areas { get; set; }
        /// <summary>
        /// -1为激活/0为停用
        /// </summary>
        public int status { get; set; }
        public DateTime createTime { get; set; }
        /// <summary>
        /// 0弹窗/1首页/2我的
        /// </summary>
        public int location { get; set; }
        public string remorks { get; set; }
        /// <summary>
        /// 排序 desc
        /// </summary>
        public int sorted { get; set; }
        public int ordertypes { get; set; }
    }
}

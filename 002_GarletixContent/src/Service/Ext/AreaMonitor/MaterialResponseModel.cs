using System;

namespace Garletix.Content.Service.Ext.AreaMonitor
{
    public class MaterialResponseModel
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 场景
        /// </summary>
        public string Scene { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        public string Explain { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string ImgUrl { get; set; }
    }
}

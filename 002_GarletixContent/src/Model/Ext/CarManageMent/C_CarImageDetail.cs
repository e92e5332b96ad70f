using System;
using Garletix.Repository;

namespace Garletix.Content.Model.Ext.CarManageMent
{
    /// <summary>
    /// 默认实体
    /// </summary>
    [Serializable]
    [TableNameAttribute("C_CarImageDetail")]
    [PrimaryKeyAttribute("Id")]
    public class C_CarImageDetail
    {
        /// <summary>
        /// 图片主键
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 车辆外键
        /// </summary>
        public Guid carId { get; set; }
        /// <summary>
        /// 身份证1
        /// </summary>
        public string imgIdCard { get; set; }
        /// <summary>
        /// 身份证2
        /// </summary>
        public string imgIdCard2 { get; set; }
        /// <summary>
        /// 驾驶证
        /// </summary>
        public string imgJiaShiZheng { get; set; }
        /// <summary>
        /// 合格证
        /// </summary>
        public string imgCertificate { get; set; }
        /// <summary>
        /// 行驶证
        /// </summary>
        public string imgXinShiZheng { get; set; }
        /// <summary>
        /// 登记证更新
        /// </summary>
        public string imgDengJiZheng { get; set; }
        /// <summary>
        /// 强制保险保单
        /// </summary>
        public string imgQingZhiBaoDan { get; set; }
        /// <summary>
        /// 商业险保单
        /// </summary>
        public string imgShangXianBaoDan { get; set; }
    }
}

using System;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Maps to the V_UserVipItemSetting view. It joins a VIP setting item, through
    /// userVIPSettingItemId, with display fields such as name, describe, pictureId and remorks2.
    /// Writes may fail depending on how the view is defined.
    /// </summary>
    [Serializable]
    [TableName("V_UserVipItemSetting")]
    [PrimaryKey("Id")]
    public class V_UserVipItemSetting
    {
        /// <summary>
        /// 编号
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 用户VIP设置类型编号
        /// </summary>
        public Guid userVIPSettingItemId { get; set; }

        /// <summary>
        /// 地区ID
        /// </summary>
        public string areaId { get; set; }

        /// <summary>
        /// 车型ID
        /// </summary>
        public Guid carTypeId { get; set; }

        /// <summary>
        /// 启动状态 0 未启用 1 启用
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        ///　名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string describe { get; set; }
        /// <summary>
        /// 图片编号
        /// </summary>
        public Guid pictureId { get; set; }
        /// <summary>
        /// vip价格说明（搬家）
        /// </summary>
        public string remorks2 { get; set; }
        /// <summary>
        /// 车辆ID
        /// </summary>
        public Guid mid { get; set; }

    }
}

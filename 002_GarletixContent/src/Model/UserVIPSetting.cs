using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Price of a perk per area and car type; status 2 pauses it.
    /// </summary>
    [TableName("UserVIPSetting")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserVIPSetting
    {
        /// <summary>
        /// Primary key of the priced perk.
        /// </summary>
        public Guid id { get; set; }


        /// <summary>
        /// 会员服务详情ID
        /// UserVIPItemSetting.Id
        /// </summary>
        public Guid userVIPSettingItemId { get; set; }

        /// <summary>
        /// 区域ID
        /// </summary>
        public string areaId { get; set; }

        /// <summary>
        /// 车型ID
        /// </summary>
        public Guid carTypeId { get; set; }
        
        /// <summary>
        /// 状态:1.正常;2.暂停使用
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 需要支付的金额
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


    }
}

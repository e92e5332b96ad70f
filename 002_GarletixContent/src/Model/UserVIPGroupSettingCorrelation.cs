/*
 * Maps the UserVIPGroupSettingCorrelation table. Each row links a VIP group setting to a VIP item
 * setting and is further tied to a car type id and an area id string.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [TableName("UserVIPGroupSettingCorrelation")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserVIPGroupSettingCorrelation
    {
        public Guid id { get; set; }


        /// <summary>
        /// 会员服务组合ID
        /// UserServiceGroupSetting.Id
        /// </summary>
        public Guid userVIPGroupSettingId { get; set; }

        /// <summary>
        /// 会员服务详情ID
        /// UserVIPItemSetting.Id
        /// </summary>
        public Guid userVIPItemSettingId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// A non-nullable Guid, whereas areaId is a string.
        /// </summary>
        public Guid carTypeId { get; set; }

        public String areaId { get; set; }


    }
}

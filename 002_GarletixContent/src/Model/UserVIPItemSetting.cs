using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// A single VIP perk that packages draw from.
    /// </summary>
    [TableName("UserVIPItemSetting")]
    [Serializable]
    [PrimaryKey("Id")]
    public class UserVIPItemSetting
    {
        /// <summary>
        /// Primary key of the perk.
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 会员服务名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 会员服务描述
        /// </summary>
        public string describe { get; set; }


        /// <summary>
        /// 会员服务图片ID
        /// </summary>
        public Guid pictureId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remorks2 { get; set; }
        
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
        

    }
}

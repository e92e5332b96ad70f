using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// One WeChat login profile tied to a local user. It holds the provider's openid and unionid.
    /// </summary>
    [Serializable, TableName("LoginByThridPartyWx"), PrimaryKey("Id")]
    public class LoginByThridPartyWx
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public Guid userid { get; set; }

        /// <summary>
        /// OpenID(唯一)
        /// </summary> 
        public string openid { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        public string nickname { get; set; }

        /// <summary>
        /// 省份
        /// </summary>
        public string province { get; set; }

        /// <summary>
        /// 城市
        /// </summary> 
        public string city { get; set; }

        /// <summary>
        /// 国家
        /// </summary> 
        public string country { get; set; }

        /// <summary>
        /// 头像图片(地址)
        /// </summary> 
        public string headimgurl { get; set; }

        /// <summary>
        /// 用户特权信息(json 数组)
        /// </summary> 
        public string privilege { get; set; }

        /// <summary>
        /// UnionID(唯一)
        /// </summary>
        public string unionid { get; set; }

        /// <summary>
        /// 性别
        /// </summary> 
        public int sex { get; set; }

        /// <summary>
        ///记录时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        ///更新时间
        /// </summary> 
        public DateTime? updateTime { get; set; }

        /// <summary>
        ///备用
        /// </summary>
        public string remorks { get; set; }

        /// <summary>
        ///备注
        /// </summary>
        public string remorks2 { get; set; }
    }
}

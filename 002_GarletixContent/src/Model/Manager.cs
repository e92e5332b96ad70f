namespace Garletix.Content.Model
{
    using System;

    using Garletix.Repository;

    #region Manager Model
    /// <summary>
    /// 管理员
    /// </summary>
    [Serializable]
    [TableName("manager")]
    [PrimaryKey("id")]
    public class Manager
    {
        /// <summary>
        /// 自增ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public int role_id { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        /// 密码（DES加密）
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// 八位盐值
        /// </summary>
        public string salt { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string real_name { get; set; }

        /// <summary>
        /// 所在城市
        /// </summary>
        public string areaname { get; set; }

        /// <summary>
        /// 所在渠道
        /// </summary>
        public string channel { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public int is_lock { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime add_time { get; set; }
    }
    #endregion
}

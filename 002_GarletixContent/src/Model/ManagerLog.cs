namespace Garletix.Content.Model
{
    using System;

    using Garletix.Repository;

    #region ManagerLog Model
    /// <summary>
    /// 管理员操作日志
    /// </summary>
    [Serializable]
    [TableName("ManagerLog")]
    [PrimaryKey("id")]
    public class ManagerLog
    {
        /// <summary>
        /// 自增ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 管理员ID
        /// </summary>
        public int user_id { get; set; }

        /// <summary>
        /// 管理员用户名
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string action_type { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 操作IP
        /// </summary>
        public string user_ip { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime add_time { get; set; }

        /// <summary>
        /// 关联内容（如订单号）
        /// </summary>
        public string content_key { get; set; }

        /// <summary>
        /// 关联内容类别
        /// </summary>
        public int contnet_category { get; set; }
    }
    #endregion
}

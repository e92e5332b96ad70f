using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 隐私号绑定记录
    /// </summary>
    [TableName("VirtualMobileBindLog")]
    [Serializable]
    [PrimaryKey("Id")]
    public class VirtualMobileBindLog
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 绑定ID
        /// </summary>
        public string BindId { get; set; }

        /// <summary>
        /// 隐私号
        /// </summary>
        public string BindPhone { get; set; }

        /// <summary>
        /// 主叫号码
        /// </summary>
        public string Caller { get; set; }

        /// <summary>
        /// 被叫号码
        /// </summary>
        public string Called { get; set; }

        /// <summary>
        /// 主叫类型
        /// </summary>
        public string CallerType { get; set; }

        /// <summary>
        /// 是否有效
        /// </summary>
        public bool IsEffective { get; set; }

        /// <summary>
        /// 绑定结果
        /// </summary>
        public string StatusMessage { get; set; }

        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime ExpireTime { get; set; }

        /// <summary>
        /// 绑定日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 绑定时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

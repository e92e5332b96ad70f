using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 商业合作申请
    /// </summary>
    [TableName("BusinessCooperation")]
    [Serializable]
    [PrimaryKey("Id")]
    public class BusinessCooperation
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 申请标识
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// 申请用户
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 合作类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 合作内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 是否处理
        /// </summary>
        public bool IsHandler { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        public string HandlerResult { get; set; }

        /// <summary>
        /// 申请日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 订单通话违规记录
    /// </summary>
    [TableName("Order_Violation_Log")]
    [Serializable]
    [PrimaryKey("Id")]
    public class Order_Violation_Log
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 违规记录标识
        /// </summary>
        public string VId { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string CId { get; set; }

        /// <summary>
        /// 服务方ID
        /// </summary>
        public string OId { get; set; }

        /// <summary>
        /// 违规内容
        /// </summary>
        public string ViolationMessage { get; set; }

        /// <summary>
        /// 录音文本
        /// </summary>
        public string MediaHtml { get; set; }

        /// <summary>
        /// 用户已读
        /// </summary>
        public bool CRead { get; set; }

        /// <summary>
        /// 服务方已读
        /// </summary>
        public bool ORead { get; set; }

        /// <summary>
        /// 是否处理
        /// </summary>
        public bool IsHandle { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        public string HandleResult { get; set; }

        /// <summary>
        /// 处理时间
        /// </summary>
        public DateTime? HandleTime { get; set; }

        /// <summary>
        /// 处理人
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 是否继续服务
        /// </summary>
        public bool IsContinue { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}

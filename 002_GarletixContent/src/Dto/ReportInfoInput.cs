/*
 * Input pairing an order number with report text; both are virtual strings with no validation
 * attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    public class ReportInfoInput
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public virtual string OrderNo { get; set; }

        /// <summary>
        /// 举报内容
        /// </summary>
        public virtual string Content { get; set; }      
    }
}

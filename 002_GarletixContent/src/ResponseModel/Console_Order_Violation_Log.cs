/*
 * Console view row for one order violation record. It holds the ids, the message, read flags for
 * the two parties, handling state, result, operator and time. It also carries both party names,
 * media HTML, a cancellation flag, the violation count and a continue flag.
 */
using System;

namespace Garletix.Content.ResponseModel
{
    public class Console_Order_Violation_Log
    {
        public string VId { get; set; }
        public string OrderNo { get; set; }
        public string CId { get; set; }
        public string OId { get; set; }
        /// <summary>
        /// 违规信息
        /// </summary>
        public string ViolationMessage { get; set; }
        public bool CRead { get; set; }
        public bool ORead { get; set; }
        public bool IsHandle { get; set; }
        public string HandleResult { get; set; }
        public string Operator { get; set; }
        /// <summary>
        /// CreateTime is already formatted as a string, while HandleTime stays a nullable DateTime.
        /// </summary>
        public string CreateTime { get; set; }
        public DateTime? HandleTime { get; set; }
        public string CName { get; set; }
        public string OName { get; set; }
        public string MediaHtml { get; set; }
        public bool IsOrderCancel { get; set; }
        public int ViolationCount { get; set; }
        public bool IsContinue { get; set; }
    }
}

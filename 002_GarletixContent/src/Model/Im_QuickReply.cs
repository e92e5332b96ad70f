/*
 * Quick-reply text row, picked by order status and user type, ordered by Sort and switched on or
 * off by IsEnable.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [PrimaryKey("Id")]
    public class Im_QuickReply
    {
        
        /// <summary>
        /// IM 快速回复
        /// </summary>
        public int Id { get; set; }
        public int OrderStatus { get; set; }
        public int UserType { get; set; }
        public string Content { get; set; }
        public int Sort { get; set; }
        public bool IsEnable { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

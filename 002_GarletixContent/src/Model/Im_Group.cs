/*
 * Links an order number to a chat group id, keeping the member user ids together in one string and
 * flagging when the chat is over.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [PrimaryKey("Id")]
    public class Im_Group
    {
        /// <summary>
        /// 订单对应聊天室
        /// </summary>
        public int Id { get; set; }
        public string OrderNo { get; set; }
        public string GroupId { get; set; }
        public string UserIds { get; set; }
        public DateTime CreateTime { get; set; }
        public bool IsOver { get; set; }
    }
}

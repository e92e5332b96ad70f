/*
 * Carries one message to create for a single user: a title and body, three enum categories, and
 * optional order details plus a link. No property has a validation attribute, so every field may
 * arrive unset.
 */
using System;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    public class AddMsgInput
    {
        public Guid UserId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public MessageType MessageType { get; set; }
        public MsgGetType MsgGetType { get; set; }
        public MsgSendType SendType { get; set; }
        public string OrderNo { get; set; }
        
        public int OrderStatus { get; set; }
        //订单类型
        public int OrderTypes { get; set; }
        //接口控制 1-在项目构建中 2-暂时关闭报价 3-资源紧张 0-无控制模式
        public int ControlCode { get; set; }

        public string Link { get; set; }
    }


}

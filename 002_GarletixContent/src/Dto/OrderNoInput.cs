using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// 订单社审核
    /// </summary>
    public class OrderNoInput
    {
        //订单编号
        public string OrderNo { get; set; }
      
    }
}

/*
 * Result of creating a work-clothes order: a success flag, a failure message and the new order
 * number.
 */
namespace Garletix.Content.ResponseModel
{
    public class WorkClothesCreateOrderModel
    {
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 不成功的提示信息
        /// </summary>
        public string Msg { get; set; }

        public string OrderNo { get; set; }
    }
}

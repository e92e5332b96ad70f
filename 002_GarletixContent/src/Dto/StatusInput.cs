/*
 * Holds three integers, Status, MoveHomeType and OrderTypes, each 0 when not supplied.
 */
using System.ComponentModel.DataAnnotations;
namespace Garletix.Content.Dto
{
    public class StatusInput
    {
        //订单状态
        public int Status { get; set; }
        public int MoveHomeType { get; set; }
        public int OrderTypes { get; set; }
    }
}

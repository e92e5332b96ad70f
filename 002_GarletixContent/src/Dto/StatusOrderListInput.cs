/*
 * Extends PageDto with a city, decimal coordinates, a BookType value from DTEnum, an integer
 * worker type and a status.
 */
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;
namespace Garletix.Content.Dto
{
    public class StatusOrderListInput : PageDto
    {
        public string City { get; set; }
        public decimal Lng { get; set; }
        public decimal Lat { get; set; }
        public BookType BookType { get; set; }
        public int WorkerType { get; set; }
        public int Status { get; set; }
    }
}

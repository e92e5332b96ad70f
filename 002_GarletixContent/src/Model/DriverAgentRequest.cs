/*
 * Request body carrying a UserId, a DriverTel number and a Code string.
 */
namespace Garletix.Content.Model
{
    public class DriverAgentRequest
    {
        public string UserId { get; set; }

        public string DriverTel { get; set; }

        public string Code { get; set; }
        
    }
}

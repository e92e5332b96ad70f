/*
 * Configuration row with a City, a deposit amount, an operation mobile and QR URL, a default
 * range, an enable flag and a Pool string.
 */
namespace Garletix.Content.Model.AreaMonitor
{
    public class AreaMonitor_Config
    {
        public int Id { get; set; }
        public string City { get; set; }
        public decimal Deposit { get; set; }
        public string OperationMobile { get; set; }
        public string OperationQrUrl { get; set; }
        public decimal DefaultRange { get; set; }
        public bool IsEnable { get; set; }
        public string Pool { get; set; }
    }
}

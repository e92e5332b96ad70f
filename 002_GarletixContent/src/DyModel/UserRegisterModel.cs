/*
 * Registration input with an integer user type, a mobile number and a VerCode string.
 */
namespace Garletix.Content.DyModel
{
    public class UserRegisterModel
    {
        public int UserType { get; set; }
        public string Mobile { get; set; }
        public string VerCode { get; set; }
    }
}

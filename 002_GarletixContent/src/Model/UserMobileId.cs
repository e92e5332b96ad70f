/*
 * An unmapped class carrying a single device mobile id string.
 */
using Garletix.Repository;

namespace Garletix.Content.Model
{
    public class UserMobileId
    {
        public string mobileId { get; set; }
    }
}

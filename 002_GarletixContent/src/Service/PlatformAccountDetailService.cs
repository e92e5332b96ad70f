/*
 * Gives PlatformAccountDetail records only the base service's shared data access.
 */
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class PlatformAccountDetailService : ServiceBase<PlatformAccountDetail>
    {
    }
}

/*
 * Three levels, 1 to 3; the default 0 has no member.
 */
using Garletix.Common;

namespace Garletix.Content.Service
{
    public enum DriverBonusLeave
    {
        LeaveOne = 1,
        LeaveTwo = 2,
        LeaveThree = 3,
    }
}

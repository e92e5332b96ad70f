/*
 * Records an invite between two user Guids, with InviteUserType held as a string, a channel and a
 * creation time.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    public class invitelog
    {
        public int Id { get; set; }
        public Guid UserId { get; set; }
        public Guid InviteUserId { get; set; }
        public string InviteUserType { get; set; }
        public string Channel { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

/*
 * Registered user row keyed by an integer Id, holding a string UserId, its creation time and a
 * new-user flag.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [PrimaryKey("Id")]
    public class GdtUser
    {
        /// <summary>
        /// 注册用户表
        /// </summary>
        public int Id { get; set; }
        public string UserId { get; set; }
        public DateTime CreateTime { get; set; }

        public bool IsNewUser { get; set; }
    }
}

/*
 * Input holding only the other user's id as a string.
 */
using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    public class ContactRecruitnput
    {
        /// <summary>
        /// 对方用户ID
        /// </summary>
        public string ContactUserId { get; set; }


    }
}

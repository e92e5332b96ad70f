using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Input for a mini-program payment to contact a user. Code is the temporary login credential.
    /// </summary>
    public class RecruitMiniPayConfigInput
    {
        /// <summary>
        /// 对方用户ID
        /// </summary>
        public string ContactUserId { get; set; }
        /// <summary>
        /// 微信OpenId
        /// </summary>
        public string OpenId { get; set; }
        /// <summary>
        /// 临时登录凭信
        /// </summary>
        public string Code { get; set; }
    }
}

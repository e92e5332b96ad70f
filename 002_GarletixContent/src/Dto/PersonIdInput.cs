namespace Garletix.Content.Dto
{
    /// <summary>
    /// 个人Id
    /// </summary>
    public class PersonIdInput
    {
        /// <summary>
        /// 对方用户ID
        /// </summary>

        public string ContactUserId { get; set; }
    }
}

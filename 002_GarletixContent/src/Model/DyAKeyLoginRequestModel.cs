/*
 * Login request body carrying the code, iv, encryptedData and appid values, all held as strings.
 */
namespace Garletix.Content.Model
{
    /// <summary>
    /// 一键登录请求参数
    /// </summary>
    public class DyAKeyLoginRequestModel
    {
        public string code { get; set; }
        public string iv { get; set; }
        public string encryptedData { get; set; }
        public string appid { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Input for the H5 face check: credential, device id, page data, a base64 ID image and the
    /// verification token.
    /// </summary>
    public class FaceH5Input
    {
        /// <summary>
        /// 应用授权凭证
        /// </summary>
        public string skey { get; set; }
        /// <summary>
        /// 标识设备唯一ID
        /// </summary>
        public string x_device_id { get; set; }
        /// <summary>
        /// 页面注入的参数
        /// </summary>
        public string data { get; set; }
        /// <summary>
        /// base64图片
        /// </summary>
        public string idcardPic { get; set; }
        /// <summary>
        /// h5验证id
        /// </summary>
        public string verifytoken { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// 用户实名认证
    /// </summary>
    public class BackInfoInput
    {
        //身份证反面
        public string BackIdCard { get; set; }

        /// <summary>
        /// 手持身份证反面图片
        /// </summary>
        public string BackIdCardInHand { get; set; }
    }
}

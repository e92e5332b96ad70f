/*
 * Input with an ID number, a name and a verification token; only IdCard carries a Required
 * annotation.
 */
using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    public class RecuitCardInfoInput
    {
        [Required(ErrorMessage = "身份证号为必填项")]
        public string IdCard { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// 验证标志
        /// </summary>
        public string VerifyToken { get; set; }
      

    }
}

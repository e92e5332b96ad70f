/*
 * Wraps one ID-card number whose Required check rejects null, empty or blank strings.
 */
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    public class IDCardInfoInput
    {
        [Required(ErrorMessage = "身份证号为必填项")]
        public virtual string IdCard { get; set; }
    }
}

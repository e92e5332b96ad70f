/*
 * Registration input for a stevedore, with identity, region and image fields. Under validation the
 * name and ID number must be non-blank. Region, city, images and remarks are optional.
 */
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    public class StevedoreBaseInfoInput
    {
        [Required(ErrorMessage = "姓名为必填项")]
        public virtual string RealName { get; set; }

        [Required(ErrorMessage = "身份证号为必填项")]
        public virtual string IdCard { get; set; }

        /// <summary>
        /// Sex is a non-nullable enum, so this Required check always passes and an omitted value
        /// becomes zero.
        /// </summary>
        [Required(ErrorMessage = "性别为必填项")]
        public virtual SexType Sex { get; set; }

        public virtual string AreaName { get; set; }
        public virtual string City { get; set; }

        public virtual string ImgIdCard { get; set; }

        public virtual string ImgIdCardInHand { get; set; }

        public virtual string ImgHealthCard { get; set; }

        public virtual string Remorks { get; set; }
    }
}

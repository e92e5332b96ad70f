/*
 * Input with company details (picture, logo, name, credit number) and a person's ID card fields;
 * every property is a virtual string.
 */
using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    public class CompanyBaseInfoInput
    {
        public virtual string CompanyPic { get; set; }

        public virtual string HeadLogo { get; set; }

        public virtual string Nation { get; set; }

        public virtual string CompanyName { get; set; }

        public virtual string CreditNo { get; set; }

        public virtual string ImgIdCard { get; set; }

        public virtual string IdCard { get; set; }

        public virtual string Sex { get; set; }

        public virtual string Name { get; set; }

        /// <summary>
        /// Kept as text here, while IDCardBaseInfoInput types BirthDay as DateTime.
        /// </summary>
        public virtual string BirthDay { get; set; }
    }
}

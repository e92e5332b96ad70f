/*
 * ID card details as virtual properties; every one is a string except BirthDay, a DateTime.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    public class IDCardBaseInfoInput
    {
        public virtual string ImgIdCard { get; set; }

        public virtual string IdCard { get; set; }

        public virtual string Sex { get; set; }

        public virtual string Name { get; set; }

        public virtual string Nation { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value stays default(DateTime) rather than null.
        /// </summary>
        public virtual DateTime BirthDay { get; set; }
    }
}

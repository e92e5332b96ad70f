/*
 * Holds a feedback message from a user, with the user's tel and name stored on the row, and with a
 * userType, a status, an ordertypes code and a contentPicture string.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("Feedback")]
    [PrimaryKeyAttribute("Id")]
    public class Feedback
    {
        /// <summary>
        /// 代表唯一编码
        /// </summary>
        public Guid id { get; set; }

        public Guid userId { get; set; }

        public string content { get; set; }

        public string userTel { get; set; }

        public string userName { get; set; }

        public Int32 userType { get; set; }

        public DateTime createTime { get; set; }

        /// <summary>
        /// dealTime is nullable, so a row can keep null here instead of a placeholder date.
        /// </summary>
        public Nullable<DateTime> dealTime { get; set; }

        public Int32 status { get; set; }

        /// <summary>
        /// 0-搬家 1-货运 2-代驾
        /// </summary>
        public Int32 ordertypes { get; set; }

        /// <summary>
        /// 图片组成字符串
        /// </summary>
        public string contentPicture { get; set; }

    }
}

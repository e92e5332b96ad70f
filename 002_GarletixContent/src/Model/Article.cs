/*
 * Holds an article row with a numeric category, a long sortId, title, link, content, a key string,
 * status, createTime and a location string.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("Article")]
    [PrimaryKeyAttribute("Id")]
    public class Article
    {

        public Guid id { get; set; }

        public Int32 category { get; set; }

        public string title { get; set; }

        public string link { get; set; }

        public Int32 status { get; set; }

        public long sortId { get; set; }

        public string content { get; set; }

        public string key { get; set; }

        /// <summary>
        /// location, below, is a string, so the 0 and 1 codes in its comment are stored as text,
        /// not as numbers.
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 【0全部位置，1司机位置】
        /// </summary>
        public string location { get; set; }

    }
}

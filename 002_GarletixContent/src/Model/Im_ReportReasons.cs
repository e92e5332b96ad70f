/*
 * Selectable complaint reason with text, sort key and enable flag; Im_Reports carries an int
 * ReasonId of the same type as this Id.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [PrimaryKey("Id")]
    public class Im_ReportReasons
    {
        /// <summary>
        /// 投诉列表
        /// </summary>
        public int Id { get; set; }
        public string Content { get; set; }
        public int Sort { get; set; }
        public bool IsEnable { get; set; }
        public DateTime CreateTime { get; set; }
    }
}

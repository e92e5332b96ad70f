/*
 * Maps one row of the PhotoType table: a named photo category with a sort order, an on/off flag
 * and an areas string.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable, TableName("PhotoType"), PrimaryKey("Id")]
    public class PhotoType
    {
        /// <summary>
        /// Unlike most models here, the key is an int, not a Guid.
        /// </summary>
        public int Id { get; set; }
        public string typeName { get; set; }  //类型名称
        public int Sortid { get; set; }  //排序id
        public int IsOpen { get; set; }  //是否开启 1 开启  2关闭
        public string Areas { get; set; }  //地区
        public DateTime CreateTime { get; set; }  //创建时间
        public string Flag { get; set; }  //备用
    }
}

using System.ComponentModel.DataAnnotations;
using System;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Paging and filter input for the job list. Page and PageSize both accept 1 to 1000.
    /// </summary>
    public class JobPageInput
    {
        /// <summary>
        /// 页数
        /// </summary>
        [Range(1, 1000, ErrorMessage = "页数必须大于0")]
        public int Page { get; set; }
        /// <summary>
        /// 页容量
        /// </summary>
        [Range(1, 1000, ErrorMessage = "页容量必须大于0")]
        public int PageSize { get; set; }
        /// <summary>
        /// 排序类型：1综合排序  2距离排序
        /// </summary>
        public int SortType { get; set; }
        /// <summary>
        /// 工具名称 选填
        /// </summary>
        public string WorkerTypeName { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// Caller's position, used when SortType is 2 (distance sort).
        /// </summary>
        public decimal Lng { get; set; }
        public decimal Lat { get; set; }

    }
}

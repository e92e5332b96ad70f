using System;
using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Paging for employment tasks near the worker.
    /// </summary>
    public class EmployTaskPageInput
    {
        /// <summary>
        /// 页数
        /// </summary>
        [Range(1, 1000, ErrorMessage = "页数必须大于0")]
        public int Page { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        [Range(1, 1000, ErrorMessage = "页容量必须大于0")]
        public int PageSize { get; set; }

        /// <summary>
        /// 排序字段（0：系统推荐，1：价格由高到低，2：往返最近）
        /// </summary>
        public int SortType { get; set; }
        /// <summary>
        /// 工种编码
        /// </summary>
        public int WorkerCode { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 师傅当前抢单位置经度
        /// </summary>
        public decimal Lng { get; set; }

        /// <summary>
        /// 师傅当前抢单位置纬度
        /// </summary>
        public decimal Lat { get; set; }
    }
}

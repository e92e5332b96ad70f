using System;
using System.ComponentModel.DataAnnotations;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Paging for the worker's own postings, filtered by status.
    /// </summary>
    public class EmployPageInput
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
        /// 查询岗位状态（0：正在进行，1：已结束，2：已取消）
        /// </summary>
        public int Status { get; set; }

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

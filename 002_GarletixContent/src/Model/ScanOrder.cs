using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// Maps ScanOrder. Its key property Id matches the PrimaryKeyAttribute name exactly.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ScanOrder")]
    [PrimaryKeyAttribute("Id")]
    public class ScanOrder
    {

        /// <summary>
        /// 唯一编号
        /// </summary>
        public Guid Id { get; set; }

        public string no { get; set; }

        public Guid userId { get; set; }

        public string starAddress { get; set; }

        public string endAddress { get; set; }

        public string tel { get; set; }

        public decimal amount { get; set; }

        public DateTime createTime { get; set; }

        /// <summary>
        /// A plain int counter, 0 on a new instance.
        /// </summary>
        public Int32 payCount { get; set; }


    }
}

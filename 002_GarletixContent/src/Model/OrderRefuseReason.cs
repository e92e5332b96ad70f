using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 拒单原因
    /// </summary>
    [TableName("OrderRefuseReason")]
    [Serializable]
    [PrimaryKey("Id")]
    public class OrderRefuseReason
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public string Content { get; set; }
    }
}

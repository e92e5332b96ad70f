using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 工种字典
    /// </summary>
    [TableName("ZWorkerTypeDictionary")]
    [Serializable]
    [PrimaryKey("Id")]
    public class ZWorkerTypeDictionary
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 工种名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 状态 1正常
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime insertTime { get; set; }
    }
}
